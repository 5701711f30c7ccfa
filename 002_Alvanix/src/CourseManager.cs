/*
 * Loads a course scene additively from an asset bundle. LoadCourse clamps the index, raises
 * IsLoadingCourse and starts LoadCourseProcess as a coroutine. That coroutine waits for the
 * bundle, loads the scene by name and then clears the flag. Callers poll IsLoadingCourse to know
 * when the course is in place.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

using Alvanix.rLib;

public class CourseManager : MonoBehaviour
{
	public int selectCourse;
	public List< UnityEngine.Object > courseSceneList;
    public List<string> sceneNameList;

    public bool IsLoadingCourse
    {
        get;
        private set;
    }

    public void LoadCourse()
    {
        LoadCourse(selectCourse);
    }

    public void LoadCourse(int no)
    {
        // A negative index falls back to selectCourse and is then clamped to courseSceneList, so 5
        // with three entries becomes 2. The same index is used on sceneNameList, so both lists
        // must keep the same order and length.
        if (no < 0)
            no = selectCourse;

        if (no < 0)
            no = 0;
        else if (courseSceneList.Count <= no)
            no = courseSceneList.Count - 1;

        selectCourse = no;

        IsLoadingCourse = true;

        rUnityUtility.StartCoroutine(new rUnityUtility.UnityThread(LoadCourseProcess));
    }

    IEnumerator LoadCourseProcess()
    {
        IsLoadingCourse = true;

        AppendFileLoader loader =
            GameManager.I.AppendFileManager.GetAssetBundle(sceneNameList[selectCourse] + ".unity3d");

        while (!loader.IsReady)
            yield return 0;

        AssetBundle bundle = loader.AssetBundle;

        Application.LoadLevelAdditive(sceneNameList[selectCourse]);

        while (Application.isLoadingLevel)
            yield return 0;

        // The loader is released only after the level load has finished.
        rUnityUtility.SafeDestroyImmediate(loader);

        IsLoadingCourse = false;
    }

	void Awake()
	{
	}
	
	void Start()
	{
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
}
