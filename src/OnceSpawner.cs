using UnityEngine;
using System.Collections;

/// <summary>
/// This is class is to spawn the enemies in the game.
/// </summary>
public class OnceSpawner : Spawner
{
	//Don't try to scale points or add a trigger collider box or something else to this object.
	public Vector3[] m_Points;

	/// <summary>
	/// Set in Awake so the spawner type is known before any trigger can start spawning.
	/// </summary>
	public void Awake()
	{
		m_SpawnerType = SpawnerType.ONCE;
	}

	private void Update()
	{
		if (IsSpawn && !GameManager.Instance.IsPauseGame())
		{
            // While spawning, the spawner moves with the camera, so its points keep the same
            // offset on screen until it is destroyed.
            transform.position += GameManager.Instance.GetCameraController().GetMovement();
		}
	}

	/// <summary>
	/// Override this to start spawning the enemy.
	/// </summary>
	public override void StartSpawn()
	{
		// The amount is fixed to one pass, and each pass places one enemy per point, or a single
		// enemy in the m_ID 119 branch.
		m_Amount = 1;
		// IsSpawn is set before the coroutine starts, so a second trigger contact cannot start
		// spawning again.
		IsSpawn = true;
		StartCoroutine(OnSpawning());
	}

    /// <summary>
    /// On spawning the enemy. Will be executed after calling StartSpawn.
    /// </summary>
    /// <returns></returns>
	private IEnumerator OnSpawning()
	{
		int count = 0;
		while (count < m_Amount)
		{
			// A pause only delays by one frame; the spawn still happens afterwards, even if the
			// game is still paused.
			if (GameManager.Instance.IsPauseGame())
			{
				//Wait for the end of frame, in case if the game is on pause.
				yield return Yielders.EndOfFrame;
			}
			Spawn();
			count++;
			// Even after the last pass, this waits m_SpawnRate seconds before the spawner is
			// removed.
			yield return Yielders.Get(m_SpawnRate);
		}
		//To prevent glitch update from crashing the game.
		GameManager.Instance.m_MapGroup.RemoveSpawner(this);
		// Destroy takes effect at the end of the frame, so OnSpawnDone still runs on this object.
		Destroy(gameObject);
		OnSpawnDone();
	}

    /// <summary>
    /// Get the control point by index.
    /// </summary>
    /// <param name="index"> index of list of the control points. </param>
    /// <returns> Vector3 of control point. </returns>
	public Vector3 GetControlPoint(int index)
	{
		return m_Points[index];
	}
    
    /// <summary>
    /// Set the position of the control point.
    /// </summary>
    /// <param name="index"> index of list of the control points. </param>
    /// <param name="pos"> new postion. </param>
	public void SetControlPoint(int index, Vector3 pos)
	{
		m_Points[index] = pos;
	}

	/// <summary>
	/// Override the spawn function to define how the character spawned.
	/// </summary>
	public override void Spawn()
	{
        // m_ID 119 takes its own branch: one enemy at the first point, with the first two points
        // passed on as head points.
        if (m_ID != 119)
        {
            foreach (Vector3 p in m_Points)
            {
                GameObject obj = null;
                try
                {
                    obj = SpriteManager.Instance.SpawnPool(m_SpawnerObject.name);
                }
                catch (System.Exception)
                {
                    Debug.Log("Spawner Name " + this.gameObject.name);
                }
                // Points are local to the spawner, so they follow its position, rotation and
                // scale.
                Vector3 pos = transform.TransformPoint(p);
                obj.transform.position = pos;
                // Scale and rotation are reset so a reused pool object starts the same way
                // whatever its earlier state.
                obj.transform.localScale = new Vector3(1f, 1f, 1f);
                obj.transform.localEulerAngles = new Vector3(0f, 0f, 0f);
                //Set the character's details.
                Character character = obj.GetComponent<Character>();
                character.RegisterInScene();
                // The cast assumes every object spawned here carries an Enemy component.
                Enemy enemy = (Enemy)character;
                enemy.IsLastEnemy = IsLastEnemySpawner;

                CharacterInfo info = GameManager.Instance.GetGameData().GetEnemyInfo(m_ID);

                // Weapon parts are kept in the same order as info.weapons.
                PartInfo[] weapons = new PartInfo[info.weapons.Count];

                int length = info.weapons.Count;
                for (int i = 0; i < length; i++)
                {
                    PartInfo weaponInfo = GameManager.Instance.GetGameData().GetPartInfo(info.weapons[i], PartType.MAIN);
                    weapons[i] = weaponInfo;
                }

                // Info and weapon parts are set first, then stats, bullet info and drops;
                // Battlecry comes last.
                character.InitCharacterInfo(info);
                character.InitWeaponPart(weapons, m_Level);

                int hp = GameManager.Instance.GetGameData().GetEnemyHP(info, m_Level);
                int defense = 0;
                // Drops are matched to this spawner's ID.
                character.m_DropMatchID = SpawnerID;
                character.InitSpecification(hp, defense, info.speed, info.maxSpeed, info.acceleration, m_Level);
                character.InitWeaponBulletInfo();
                character.InitDrop(info.deadDropRate, info.damagedDropRate, info.goldEarn);
                character.Battlecry();

                if (GameManager.Instance.CheckInsideCamera(character.transform))
                {
                    character.IsInSideCamera = true;
                }

                //Play boss trap effect, if it is boss.
                if (GameManager.Instance.IsBossEnemy(m_ID))
                {
                    EventManager.TriggerEvent("BossWarning");
                }
            }
        }
        //For boss 119
        else
        {
            GameObject obj = SpriteManager.Instance.SpawnPool(m_SpawnerObject.name);
            // This branch needs at least two points, because m_Points[1] is read below.
            Vector3 pos = transform.TransformPoint(m_Points[0]);
            obj.transform.position = pos;
            obj.transform.localScale = new Vector3(1f, 1f, 1f);
            obj.transform.localEulerAngles = new Vector3(0f, 0f, 0f);
            //Set the character's details.
            Character character = obj.GetComponent<Character>();
            character.RegisterInScene();

            CharacterInfo info = GameManager.Instance.GetGameData().GetEnemyInfo(m_ID);

            PartInfo[] weapons = new PartInfo[info.weapons.Count];

            int length = info.weapons.Count;
            for (int i = 0; i < length; i++)
            {
                PartInfo weaponInfo = GameManager.Instance.GetGameData().GetPartInfo(info.weapons[i], PartType.MAIN);
                weapons[i] = weaponInfo;
            }

            character.InitCharacterInfo(info);
            character.InitWeaponPart(weapons, m_Level);

            int hp = GameManager.Instance.GetGameData().GetEnemyHP(info, m_Level);
            int defense = 0;
            character.m_DropMatchID = SpawnerID;
            character.InitSpecification(hp, defense, info.speed, info.maxSpeed, info.acceleration, m_Level);
            character.InitWeaponBulletInfo();
            character.InitDrop(info.deadDropRate, info.damagedDropRate, info.goldEarn);
            character.Battlecry();

            if (GameManager.Instance.CheckInsideCamera(character.transform))
            {
                character.IsInSideCamera = true;
            }

            Enemy119 e119 = (Enemy119)character;
            e119.SetHeadPoints(transform.TransformPoint(m_Points[0]), transform.TransformPoint(m_Points[1]));
        }
	}

	void OnTriggerEnter2D(Collider2D collision)
	{
		// Only the first contact with the tagged collider starts spawning, and never in boss event
		// mode.
		if (collision.CompareTag(m_FindingTag) && !IsSpawn && ProfileManager.Instance.GetCurrentPlayMode() != PlayMode.PM_BOSS_EVENT)
		{
			StartSpawn();
		}
	}

    /// <summary>
    /// Get the amount of enemies that will be spawned.
    /// </summary>
    /// <returns> amount. </returns>
	public override int GetTotalAmount()
	{
		// One enemy per point, since StartSpawn fixes the amount to one pass.
		return m_Points.Length;
	}
}
