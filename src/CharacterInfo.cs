/*
 * Holds one character's stats and display settings as a plain object that is filled in by separate
 * init calls rather than by the empty constructor. Each init method sets only its own group of
 * fields, so any group that is never initialised keeps its default values. The name and
 * description are stored as text IDs and looked up through GameManager on every call, so they
 * follow whatever text GameManager currently returns.
 */
using UnityEngine;
using System.Collections.Generic;

public class CharacterInfo {
	public int id;
	public string name;
	public int hp;
	public int increaseHP;
	public int value2;
	public int increaseValue2;
	public int goldEarn;

	public float powerRate;
	public float speed;
	public float acceleration;
	public float maxSpeed;
	public float deadDropRate;
	public float damagedDropRate;
	public string assetName;
	public bool isChangeImage;
	public bool isShowHP;
	public bool isRotateBody = false;
	public CharacterSize size;
	public List<int> weapons = new List<int>();
	public int descriptionTextID;
	public int nameTextID;
	public int characterType;

	public CharacterInfo() {

	}

	public void init(int _id, string _name, int _hp, int _increaseHp, string _assetName, CharacterSize _size, bool _isShowHP) {
		id = _id;
		name = _name;
		hp = _hp;
		increaseHP = _increaseHp;
		assetName = _assetName;
		size = _size;
		isShowHP = _isShowHP;
	}

	public void initMovement(float _speed, float _accel, float _maxSpeed) {
		speed = _speed;
		acceleration = _accel;
		maxSpeed = _maxSpeed;
	}

	public void initRate(float _deadDropRate, float _damagedDropRate, int _goldEarn) {
		deadDropRate = _deadDropRate;
		damagedDropRate = _damagedDropRate;
		goldEarn = _goldEarn;
	}

	/// <summary>
	/// Copies the elements one by one into the existing list after clearing it, so later changes to
	/// the caller's list do not reach this object and repeated calls replace the weapons instead of
	/// adding to them.
	/// </summary>
	public void initWeapon(List<int> _weapons) {
		weapons.Clear();
		var countWeapon = _weapons.Count;
		for (int i = 0; i < countWeapon; i++) {
			weapons.Add(_weapons[i]);
		}
	}

	public void initText(int nameID, int desID) {
		nameTextID = nameID;
		descriptionTextID = desID;
	}

	public void initCharacterType(int type) {
		characterType = type;
	}

	public string GetName() {
		return GameManager.Instance.GetGameTextByID(nameTextID);
	}

	public string GetDescription() {
		return GameManager.Instance.GetGameTextByID(descriptionTextID);
	}

	/// <summary>
	/// Turns the size enum into a number through GameData, so the mapping lives in one place.
	/// </summary>
	public float GetSize() {
		return GameData.GetSize(size);
	}
}
