/*
 * Runs a three-slot carousel of illuminations in the garage. Three IlluminationManager objects
 * hold the previous, current and next entries of Garage_Data.illumiID, centred on
 * Garage_Data.now_illumi. StartProc, started from OnEnable, waits for Garage_3 to set illumi_max,
 * loads the current entry and then its two neighbours, and finally calls Garage_Data.Ready. After
 * that, Update reads Garage_Data.IllumiChangeFlag each frame. A value of 1 or -1 makes
 * ChangeIllumi step now_illumi and reload one object, and the three move clips then play forward
 * or reversed.
 */
using System.Collections;
using UnityEngine;
using Alvanix.rLib;

public class Change_fv2 : MonoBehaviour
{
    private FV2 fv2;

    /// <summary>
    /// The three managers rotate roles as the illumination steps, so after the first step these
    /// names no longer match the slot each object occupies; ChangeTarget tracks that rotation.
    /// </summary>
    public IlluminationManager pre_fv2;
    public IlluminationManager main_fv2;
    public IlluminationManager next_fv2;

    public GameObject Garage_Obj;

    private GameObject pre_obj
    {
        get
        {
            return pre_fv2.Body;
        }
    }

    private GameObject main_obj
    {
        get
        {
            return main_fv2.Body;
        }
    }

    private GameObject next_obj
    {
        get
        {
            return next_fv2.Body;
        }
    }

    public float fv2_anim_Speed;

    private Garage_3 Garage_Data;

    /// <summary>
    /// _animeIndex walks these clips cyclically. Forward steps play them from their start and
    /// backward steps play them reversed from their end.
    /// </summary>
    private string[] AnimeNames = new string[] { "fv2_move 01", "fv2_move 12", "fv2_move 23" };

    private int ChangeTarget = 0;
    private int illumi_max = 0;
    private int _animeIndex = 0;

    private void OnEnable()
    {
        rUnityUtility.StartCoroutine(new rUnityUtility.UnityThread(StartProc));
    }
    private void OnDisable()
    {
    }

    private void Start()
    {
        fv2 = FindObjectOfType(typeof(FV2)) as FV2;
    }

    /// <summary>
    /// The first loop holds until Garage_3 has set illumi_max to zero or more. With zero entries
    /// nothing is loaded: only this object's default clip plays before Ready is called.
    /// </summary>
    private IEnumerator StartProc()
    {
        Garage_Data = Garage_Obj.GetComponent<Garage_3>();
        while (Garage_Data.illumi_max < 0)
        {
            yield return 0;
        }
        illumi_max = Garage_Data.illumi_max;

        if (illumi_max > 0)
        {
            if (pre_fv2.Body) pre_fv2.Body.SetActive(false);
            if (next_fv2.Body) next_fv2.Body.SetActive(false);

            ChangeTarget = 0;
            _animeIndex = 0;

            main_fv2.transform.rotation = next_fv2.transform.rotation = pre_fv2.transform.rotation = main_fv2.transform.rotation = Quaternion.identity;

            int id;

            if (illumi_max <= 0)
            {
                id = 0;
            }
            else
            {
                id = Garage_Data.illumiID[Garage_Data.now_illumi];
            }
            // Every Change and SetIllumination call in this class receives the stored illumiID
            // value plus one.
            main_fv2.Change(id + 1);
            while (!main_fv2.IsReady)
            {
                yield return 0;
            }
        }

        animation.Play();
        main_fv2.transform.position = Vector3.zero;

        yield return new WaitForSeconds(3.0f);

        // Neighbours are loaded only when there are two or more entries. With now_illumi 0 and
        // illumi_max 4, pre gets illumiID[3] and next gets illumiID[1]. Both bodies stay hidden
        // until both report IsReady.
        if (illumi_max > 1)
        {
            int id = Garage_Data.illumiID[Mod(Garage_Data.now_illumi - 1, illumi_max)];
            pre_fv2.Change(id + 1);

            id = Garage_Data.illumiID[Mod(Garage_Data.now_illumi + 1, illumi_max)];
            next_fv2.Change(id + 1);

            pre_fv2.animation.Play(AnimeNames[1]);
            next_fv2.animation.Play(AnimeNames[1]);

            while (!pre_fv2.IsReady || !next_fv2.IsReady)
            {
                yield return 0;
            }

            if (pre_fv2.Body) pre_fv2.Body.SetActive(true);
            if (next_fv2.Body) next_fv2.Body.SetActive(true);
        }

        Garage_Data.Ready();
    }

    private void Update()
    {
        if (!main_obj || !pre_obj || !next_obj)
        {
            return;
        }

        if (main_obj.animation.isPlaying)
        {
            return;
        }

        // A change request that arrives while any of the three objects is animating is discarded
        // rather than queued, so each step finishes before the next is accepted.
        Animation[] animes = new Animation[] { main_fv2.animation, pre_fv2.animation, next_fv2.animation };
        for (int j = 0; j < animes.Length; ++j)
        {
            if (animes[j].isPlaying)
            {
                if (Garage_Data.IllumiChangeFlag != 0)
                {
                    Garage_Data.IllumiChangeFlag = 0;
                }
                return;
            }
        }

        // Example backward step from _animeIndex 1: the index becomes 0. Main plays fv2_move 01,
        // pre plays Mod(-2,3)=1 (fv2_move 12) and next plays Mod(-1,3)=2 (fv2_move 23), each
        // reversed from normalizedTime 1. This exactly undoes a forward step taken from index 0.
        if (Garage_Data.IllumiChangeFlag == -1)
        {
            Garage_Data.IllumiChangeFlag = 0;
            ChangeIllumi(-1);

            _animeIndex = Mod(_animeIndex - 1, AnimeNames.Length);

            main_fv2.animation[AnimeNames[_animeIndex]].normalizedTime = 1.0f;
            main_fv2.animation[AnimeNames[_animeIndex]].speed = -1.0f;

            pre_fv2.animation[AnimeNames[Mod(_animeIndex - 2, AnimeNames.Length)]].normalizedTime = 1.0f;
            pre_fv2.animation[AnimeNames[Mod(_animeIndex - 2, AnimeNames.Length)]].speed = -1.0f;

            next_fv2.animation[AnimeNames[Mod(_animeIndex - 1, AnimeNames.Length)]].normalizedTime = 1.0f;
            next_fv2.animation[AnimeNames[Mod(_animeIndex - 1, AnimeNames.Length)]].speed = -1.0f;

            main_fv2.animation.Play(AnimeNames[_animeIndex], PlayMode.StopAll);
            pre_fv2.animation.Play(AnimeNames[Mod(_animeIndex - 2, AnimeNames.Length)], PlayMode.StopAll);
            next_fv2.animation.Play(AnimeNames[Mod(_animeIndex - 1, AnimeNames.Length)], PlayMode.StopAll);
        }
        // The forward step plays the clips at _animeIndex, +1 and +2 and only then advances the
        // index. The index therefore always names the clip main plays on the next forward step.
        if (Garage_Data.IllumiChangeFlag == 1)
        {
            Garage_Data.IllumiChangeFlag = 0;
            ChangeIllumi(1);

            {
                main_fv2.animation[AnimeNames[_animeIndex]].normalizedTime = 0.0f;
                main_fv2.animation[AnimeNames[_animeIndex]].speed = 1.0f;

                pre_fv2.animation[AnimeNames[Mod(_animeIndex + 1, AnimeNames.Length)]].normalizedTime = 0.0f;
                pre_fv2.animation[AnimeNames[Mod(_animeIndex + 1, AnimeNames.Length)]].speed = 1.0f;

                next_fv2.animation[AnimeNames[Mod(_animeIndex + 2, AnimeNames.Length)]].normalizedTime = 0.0f;
                next_fv2.animation[AnimeNames[Mod(_animeIndex + 2, AnimeNames.Length)]].speed = 1.0f;

                main_fv2.animation.Play(AnimeNames[_animeIndex], PlayMode.StopAll);
                pre_fv2.animation.Play(AnimeNames[Mod(_animeIndex + 1, AnimeNames.Length)], PlayMode.StopAll);
                next_fv2.animation.Play(AnimeNames[Mod(_animeIndex + 2, AnimeNames.Length)], PlayMode.StopAll);

                _animeIndex = Mod(_animeIndex + 1, AnimeNames.Length);
            }
        }
    }

    /// <summary>
    /// Moves now_illumi one entry with wrap-around, then reloads the object leaving view with the
    /// entry that becomes the neighbour on the far side. Forward steps map ChangeTarget 0, 1, 2 to
    /// pre, next, main; backward steps map them to next, main, pre. For example, a forward step
    /// from 0 reloads pre_fv2 and sets ChangeTarget to 2, so an immediate backward step reloads
    /// pre_fv2 again.
    /// </summary>
    private void ChangeIllumi(int direction)
    {
        if (direction == 1)
        {
            Garage_Data.now_illumi = Mod(Garage_Data.now_illumi + 1, illumi_max);
            int id = Garage_Data.illumiID[Mod(Garage_Data.now_illumi + 1, illumi_max)];
            if (ChangeTarget == 0)
            {
                // The reload runs as its own coroutine, so this method returns before the new
                // model is ready.
                rUnityUtility.StartCoroutine<IlluminationManager, int>(new rUnityUtility.UnityThread<IlluminationManager, int>(ChangeAndOpenDoor), pre_fv2, id);
            }
            else if (ChangeTarget == 1)
            {
                rUnityUtility.StartCoroutine<IlluminationManager, int>(new rUnityUtility.UnityThread<IlluminationManager, int>(ChangeAndOpenDoor), next_fv2, id);
            }
            else if (ChangeTarget == 2)
            {
                rUnityUtility.StartCoroutine<IlluminationManager, int>(new rUnityUtility.UnityThread<IlluminationManager, int>(ChangeAndOpenDoor), main_fv2, id);
            }
            ChangeTarget = (ChangeTarget + 2) % 3;
        }
        else if (direction == -1)
        {
            Garage_Data.now_illumi = Mod(Garage_Data.now_illumi - 1, illumi_max);
            int id = Garage_Data.illumiID[Mod(Garage_Data.now_illumi - 1, illumi_max)];
            if (ChangeTarget == 0)
            {
                rUnityUtility.StartCoroutine<IlluminationManager, int>(new rUnityUtility.UnityThread<IlluminationManager, int>(ChangeAndOpenDoor), next_fv2, id);
            }
            else if (ChangeTarget == 1)
            {
                rUnityUtility.StartCoroutine<IlluminationManager, int>(new rUnityUtility.UnityThread<IlluminationManager, int>(ChangeAndOpenDoor), main_fv2, id);
            }
            else if (ChangeTarget == 2)
            {
                rUnityUtility.StartCoroutine<IlluminationManager, int>(new rUnityUtility.UnityThread<IlluminationManager, int>(ChangeAndOpenDoor), pre_fv2, id);
            }
            ChangeTarget = (ChangeTarget + 1) % 3;
        }

        Garage_Data.a41_illumi_dtext.text = "ILLUMINATION  " + (Garage_Data.now_illumi + 1) + " / " + illumi_max;

        // The chosen ID is stored in the shared game data and applied to the FV2 found in Start.
        // graph_flag is then raised on Garage_3.
        GameManager.I.GameData.Temporary.UseIllumination = Garage_Data.illumiID[Garage_Data.now_illumi];
        fv2.SetIllumination(GameManager.I.GameData.Temporary.UseIllumination + 1);
        Garage_Data.graph_flag = true;
    }

    /// <summary>
    /// Loads one manager, waits for IsReady, then sets the door clip on its new body to five times
    /// normal speed.
    /// </summary>
    private IEnumerator ChangeAndOpenDoor(IlluminationManager im, int id)
    {
        im.Change(id + 1);
        while (!im.IsReady)
        {
            yield return 0;
        }
        im.Body.animation["cam_1_door1"].speed = 5f;
    }

    /// <summary>
    /// Cyclic index: Mod(-1, 3) is 2 and Mod(3, 3) is 0. The result is non-negative only when m is
    /// at least -n, which holds while the indices passed stay in 0..n-1. An n of zero returns 0.
    /// </summary>
    private int Mod(int m, int n)
    {
        if (n == 0) return 0;
        return (m + n) % n;
    }
}
