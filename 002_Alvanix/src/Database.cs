/*
 * Holds car and course records plus four per-stat tables as Unity-serialized data on a
 * ScriptableObject asset. Each Set method replaces a whole collection at once: the car and course
 * lists are stored by reference, while the stat tables are copied into new arrays with ToArray.
 * The properties hand out the stored references, so callers can read or edit the data in place.
 */
using System;
using System.Collections.Generic;

using UnityEngine;

using Illumination;


public class IDatabase : ScriptableObject
{
}


/// <summary>
/// Database.
/// </summary>
public class Database : IDatabase
{
	[Serializable]
	public class CarData
	{
		public string Name;
		public string Explain;
		public string Condition;
		public int ConditionParam;
		public MissionType ConditionType;

		public int Speed;
		public int Steering;
		public int Dirt;
		public int Range;

		// とりあえず、Prefab番号で表示するModel変える
		public int PrefabNo;

		public override string ToString ()
		{
			// Gives one line per car, such as "Name Explain Condition (Speed Steering Dirt,
			// Range)"; ConditionParam, ConditionType and PrefabNo are not shown.
			return string.Format ("{0} {1} {2} ({3} {4} {5}, {6})", Name, Explain, Condition, Speed, Steering, Dirt, Range);
		}
	}

	[Serializable]
	public class CourseData
	{
		public string Name;
		public int TargetTime;

		public override string ToString ()
		{
			return string.Format ("{0} ({1})", Name, TargetTime);
		}
	}

	[SerializeField]
	int[] _spdTbl;

	[SerializeField]
	int[] _steeringTbl;

	[SerializeField]
	int[] _dirtTbl;

	[SerializeField]
	float[] _rangeTbl;

	[SerializeField]
	List<CarData> _car = new List<CarData> ();

	[SerializeField]
	List<CourseData> _course = new List<CourseData> ();

	// properties
	public List<CarData> Car{
		get { return _car;}
	}

	public List<CourseData> Course{
		get { return _course;}
	}

	public int[] SpeedTable{ get { return _spdTbl;} }

	public int[] SteergingTable{ get { return _steeringTbl;} }

	public int[] DirtTable{ get { return _dirtTbl;} }

	public float[] RangeTable{ get { return _rangeTbl;} }

	public void SetCarTable (List<CarData> list)
	{
		// Keeps the caller's list itself, so later edits to that list show through Car.
		_car = list;
	}

	public void SetSpeedTable (List<int> list)
	{
		_spdTbl = list.ToArray ();
	}


	public void SetSteeringTable (List<int> list)
	{
		_steeringTbl = list.ToArray ();
	}

	public void SetDirtTable (List<int> list)
	{
		_dirtTbl = list.ToArray ();
	}

	public void SetRangeTable (List<float> list)
	{
		_rangeTbl = list.ToArray ();
	}

	public void SetCourseTable (List<CourseData> list)
	{
		_course = list;
	}
}
