/*
 * Turns a scene number into a scene: the number is cast to eScene, the level named after that
 * member loads when transition is true, and only RaceSolo and Tutorial add and return a component;
 * others return null.
 */
using UnityEngine;
using System;
using Alvanix.rLib;

public class MirarixSceneFactory : rISceneFactory
{
	public rIScene Create(int sceneNo)
	{
		return Create(sceneNo, true);
	}

	public rIScene Create(int sceneNo, bool transition)
	{
		// The cast does not validate; an undefined number's ToString yields its digits, which then
		// become the level name.
		eScene no = (eScene)sceneNo;
		rIScene scene = null;

		switch (no)
		{
		case eScene.RaceSolo:
			if (transition)
			{
				Application.LoadLevel(this.GetSceneName(no));
			}
			scene = GameManager.I.gameObject.AddComponent<SingleRaceScene>();
			break;

		case eScene.Tutorial:
			if (transition)
			{
				Application.LoadLevel(this.GetSceneName(no));
			}
			scene = GameManager.I.gameObject.AddComponent<TutorialScene>();
			break;

		default:
			if (transition)
			{
				Application.LoadLevel(this.GetSceneName(no));
			}
			break;
		}

		return scene;
	}

	public string GetSceneName(eScene sceneNo)
	{
		return sceneNo.ToString();
	}

    public eScene GetSceneNo(string name)
    {
        string[] names = Enum.GetNames(typeof(eScene));
        for (int i = 0; i < names.Length; i++)
        {
            if (name == names[i])
            {
                // Returns the name's position, which equals its value only when eScene members are
                // numbered consecutively from 0.
                return (eScene)(i);
            }
        }
        return eScene.None;
    }
}
