// Called when the ads configuration request has been answered.
public delegate void OnServerCallback();
