/// <summary>
/// A base class defining an entity state.
/// </summary>

public abstract class State<T>
{
	//this will execute when the state is entered
	public abstract void Enter(T go);

	//this is the states normal update function
	public abstract void Execute(T go);

	//this will execute when the state is exited.
	public abstract void Exit(T go);

	//this executes if the agent receives a message from the 
	//message dispatcher
	public abstract bool OnMessage(T go, Telegram msg);

}
