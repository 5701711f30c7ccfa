/*
 * Replaces the child named body with a car body instantiated from an add-on bundle chosen by car
 * id. Change checks the id, clears IsReady and starts the ChangeProc coroutine. ChangeProc drives
 * GetIllumination, which polls the bundle loader each frame and hands the instance back through an
 * rPackage. Once the new body is parented, an attached MirarixDriver has its wheels and shadow
 * rebound to the new body. Unless the setting is AsIs, the driver also gets its driving values
 * from database tables. IsReady stays false from Change until the coroutine ends, whether or not a
 * body was loaded.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Alvanix.rLib;
using SpicyPixel.Threading.Yield;

using UnityEngine;

/// <summary>
/// Swaps a car's body model for one loaded from an add-on bundle and, when a MirarixDriver is
/// attached, reapplies wheels, shadow and driving parameters from the car database.
/// </summary>
public class IlluminationManager : MonoBehaviour
{
    /// <summary>
    /// Name patterns for the bundle prefabs, the first for Race and the second for Garage; {0:D2}
    /// pads PrefabNo to two digits, so PrefabNo 3 gives the suffix p03.
    /// </summary>
    private const string PrefabNameForRace = "FV2_LED_p{0:D2}"; 
    private const string PrefabNameForGarage = "fv_mirarix2_gg_p{0:D2}"; 

	[SerializeField] int _illuminationID;
	[SerializeField] Type _type;
	[SerializeField] ParameterSetting _parameter;


    public enum Type
    {
        Race, Garage
    }

    /// <summary>
    /// Car ids for Change: Normal is the base car, Database car 0.
    /// </summary>
    public enum eType
    {
        Normal = 1,
    }

    /// <summary>
    /// Picks which database entry feeds the driver values after a swap: Reflect uses the loaded
    /// car, Base uses car 0, Special uses the car at GameData.System.Fv2Car, and AsIs uses none.
    /// </summary>
    enum ParameterSetting
    {
        Reflect,
        Base,
        AsIs,
        Special,
    }


    /// <summary>
    /// Id of the body last requested; Awake sets it to -1 so the first Change from Start is never
    /// skipped as a repeat.
    /// </summary>
    int _currentIlluminationID;

	int _reserveIlluminationID;
	
    public int ID
    {
        get
        {
            return this._illuminationID;
        }
    }


	public bool IsReady
	{
		get;
		protected set;
	}

    public GameObject Body
    {
        get;
        protected set;
    }

    public FV2Illumination Fv2Illumination
    {
        get;
        protected set;
    }


	MirarixDriver _driver;

	/// <summary>
	/// 切替
	/// </summary>
	public bool Change(int id)
	{
		// Ids are 1-based against Database.Car, so valid values run from 1 to Car.Count; an
		// out-of-range id or a repeat of the current id returns false and leaves the body as it
		// is.
		if (0 < id && id <= GameManager.I.Database.Car.Count && (_currentIlluminationID != id))
		{
			IsReady = false;
			_currentIlluminationID = this._illuminationID = id;
			rUnityUtility.StopCoroutine<int>(ChangeProc);
            rUnityUtility.StartCoroutine(ChangeProc, id);
            return true;
		}
        return false;
	}

    /// <summary>
    /// 削除
    /// </summary>
    public void Delete()
    {
        // Destroys the body set by the last successful swap; with none set it does nothing.
        if (Body)
        {
            rUnityUtility.SafeDestroy(Body);
            Body = null;
        }
    }

    IEnumerator ChangeProc(int id)
    {
        Database database = GameManager.I.Database;
        Database.CarData data = database.Car[id - 1];
        // The old body is looked up before loading but destroyed only after a new one is in place,
        // so a load that yields nothing keeps the current model.
        var oldBody = this.transform.FindChild("body");

        var package = new rPackage<GameObject>();
        // Each step of GetIllumination yields a frame here, so this coroutine waits as long as the
        // loader does.
        foreach (var itr in this.GetIllumination(this._type, data, package)) yield return 0;

        GameObject car = package.body;

        if (car)
        {
            rUnityUtility.SetParentKeepTransform(car.transform, this.transform);
            car.name = "body";
			if (_driver != null)
			{
				if (_driver.leftWheel)
					_driver.leftWheel = car.transform.Find(_driver.leftWheel.name);
				if (_driver.rightWheel)
					_driver.rightWheel = car.transform.Find(_driver.rightWheel.name);
				_driver.Shadow = car.transform.Find("mirarix2_shadow");

                // Base and Special swap in another database entry; Reflect keeps the loaded car's
                // data, and AsIs matches no case below, so the driver values stay untouched.
                if (_parameter == ParameterSetting.Base)
                {
                    data = GameManager.I.Database.Car[0];
                }
                else if (_parameter == ParameterSetting.Special)
                {
                    data = GameManager.I.Database.Car[GameManager.I.GameData.System.Fv2Car - 1];
                }

                switch (_parameter)
                {
                    case ParameterSetting.Reflect:
                    case ParameterSetting.Base:
                    case ParameterSetting.Special:
                        if (_driver != null)
                        {
                            // Table indices are 1-based; the speed value is multiplied by
                            // 1000/3600, so 180 becomes 50. Dirt speed is the remaining percentage
                            // of that: a dirt value of 30 with maxSpeed 50 gives 35.
                            _driver.maxSpeed = database.SpeedTable[data.Speed - 1] * 1000f / 60f / 60f;
                            _driver.maxSteerAngle = database.SteergingTable[data.Steering - 1];
                            _driver.DirtSpeed = ((100 - database.DirtTable[data.Dirt - 1]) * _driver.maxSpeed) / 100f;
                            _driver.PersonalAreaRadius = database.RangeTable[data.Range - 1];
                        }
                        break;
                
                }

			}


			// Only a body carrying FV2Illumination gets the main camera's transform; otherwise
			// Fv2Illumination is null.
			Fv2Illumination = car.GetComponent<FV2Illumination>();
			if (Fv2Illumination)
			{
				Fv2Illumination.Player_Camera = Camera.main.transform;
			}

            if (oldBody)
                rUnityUtility.SafeDestroy(oldBody.gameObject);
			Body = car;
		}

		IsReady = true;
	}

    IEnumerable GetIllumination(Type type, Database.CarData data, rPackage<GameObject> car)
    {
        AppendFileLoader loader;
        // Bundle and name pattern follow the component's _type field: Race reads
        // Illumination.unity3d, Garage reads IlluminationG.unity3d.
        if (this._type == Type.Race)
            loader = GameManager.I.AppendFileManager.GetFile<GameObject>("Illumination.unity3d", string.Format(PrefabNameForRace, data.PrefabNo));
        else
            loader = GameManager.I.AppendFileManager.GetFile<GameObject>("IlluminationG.unity3d", string.Format(PrefabNameForGarage, data.PrefabNo));

        while (!loader.IsReady)
        {
            yield return 0;
        }
        // If the loader produced no file, car.body stays unset and ChangeProc keeps the old body;
        // the loader is released either way.
        if (loader.File)
            car.body = GameObject.Instantiate(loader.File) as GameObject;
        loader.Dispose();
        rUnityUtility.SafeDestroy(loader);
        yield break;
    }


    #region UNITY

    void Awake()
    {
		IsReady = true;
		_driver = this.GetComponent<MirarixDriver>();
        this._currentIlluminationID = -1;
    }


    void Start()
    {
        // Loads the body for the serialized id; an id outside 1..Car.Count loads nothing.
        this.Change(this.ID);
    }
    void OnDestroy()
    {
    }
    void Update()
    {
    }

	void FixedUpdate()
	{
	}

    void LateUpdate()
    {
    }

    void OnApplicationQuit()
    {
    }

    void OnApplicationPause(bool pause)
    {
    }

    void OnApplicationFocus(bool pause)
    {
    }

    #endregion
}
