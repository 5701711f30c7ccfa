/*
 * A single persistent game object owns the shared services and runs every scene change. Awake
 * builds file, sound, fade, input, loading overlays, missions, fonts and game data. Start waits
 * for landscape orientation and the file manager, then loads the Database asset, and only after
 * that clears IsBusy. JumpScene, CallFadeScene, ReturnFadeScene and the related methods all start
 * SceneChange. That coroutine fades out, stops sound, saves slot 0, frees memory, changes the
 * scene, reapplies per-scene setup and fades in again, except for race-type scenes. Save files are
 * encrypted with a key built from the terminal's unique ID.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

using System.IO;

using Alvanix.rLib;

public class GameManager : rGameFramework
{
		/// <summary>
		/// {0} takes the slot number, so slot 0 becomes Main0.sav.
		/// </summary>
		private const string GameSaveDataFile = "Main{0}.sav";
		private const string BreakSaveDataFile = "Sub{0}.sav";

		public const float FadeTime = 1.0f;

		private static GameManager _instance = null;

		/**
		 * Constructor
		 */
		private GameManager()
		{
		}

		/**
		 * Property
		 */
		public Mirarix.GameData GameData{get; private set;}
		public MirarixInput MirarixInput {get; private set;}
		public AppendSoundManager SoundManager { get; private set; }
		public rAudioSource AudioSource {get; private set;}
		public Database Database {get; private set;}
		public AppendFileManager AppendFileManager {get; private set;}
		public rFade Fade {get; private set;}
		private bool _initialize = false;
		private UILoaderSwf _loadingSWF;
		private UILoaderSwf _pleaseWaitSwf;

		/// <summary>
		/// These setters are write-only and need the overlays created in Initialize, so they cannot
		/// be used before Awake.
		/// </summary>
		public bool LoadingIcon {
			set {
				_loadingSWF.Visible = value;
			}
		}
		
		public bool LoadingIconEnable {
			set {
				_loadingSWF.Enable = value;
			}
		}
		
		public bool PleaseWait {
			set {
				_pleaseWaitSwf.Visible = value;
			}
		}

		public MissionManager MissionManager {get; private set;}

		public Font Font {get; private set;}
		public Font FontBold {get; private set;}

		public string PSD {get; private set;}
		public bool running {get; private set;}

		/**
		 * Method
		 */

		/**
		 * Initialize.
		 * Called it before starting an application.
		 */
		override protected void Initialize()
		{
				base.Initialize();
				print("GameManager Initialize");

				// The unique ID bytes, read as UTF-8 text, become the key for encrypting and
				// decrypting saves.
				PSD = System.Text.Encoding.UTF8.GetString(rTerminal.UniqueID);

				Application.targetFrameRate = 60;

				// Create Scene1.
				MirarixSceneFactory factory = new MirarixSceneFactory();
				SceneManager.SceneFactory = factory;
				// The scene number comes from the loaded level's name, so starting from any scene
				// resets the scene manager to that scene.
				SceneManager.ResetScene ((int)factory.GetSceneNo (Application.loadedLevelName), factory.Create ((int)factory.GetSceneNo (Application.loadedLevelName), false));

				// Touch Input initialize.
				Touch.Init (0, 2, (int)rGraphics.I.Width, (int)rGraphics.I.Height);

				AppendFileManager = gameObject.AddComponent<AppendFileManager>();
				rSoundManager.CreateInstance(this.gameObject);
				SoundManager = gameObject.AddComponent<AppendSoundManager>();
				// The same source becomes both the sound manager's default and AudioSource, so
				// InitializeForSceneChange can restore it if a scene clears the default.
				rSoundManager.I.DefaultAudioSource = AudioSource = gameObject.AddComponent<rAudioSource>();

				// Initialize
				rGraphics.I.Initialize(new rVector2(1136.0f, 640.0f));

				// Pad and Touch must already exist here; MirarixInput wraps both.
				MirarixInput = new MirarixInput(Pad, Touch);
				
				Fade = gameObject.AddComponent<rFade>();

				_loadingSWF = rUnityUtility.CreatePrefab("Prefabs/UI/Loading", gameObject).GetComponent<UILoaderSwf>();
				_pleaseWaitSwf = rUnityUtility.CreatePrefab("Prefabs/UI/PleaseWait", gameObject).GetComponent<UILoaderSwf>();

				MissionManager = gameObject.AddComponent<MissionManager> ();
				
				Font = Resources.Load ("Fonts/dltrdinregular") as Font;
				FontBold = Resources.Load ("Fonts/dltrdinbold") as Font;

				// Fade and MirarixInput must be created before this call, because it uses both.
				InitializeForSceneChange();

				// Game data
				GameData = new Mirarix.GameData();
		}
		
		private void InitializeForSceneChange()
		{
				// Audio2D source of default scene !
            if (!rSoundManager.I.DefaultAudioSource)
            {
                rSoundManager.I.DefaultAudioSource = AudioSource;
            }

				// Keep faded out if current scene is a race !
				switch (SceneManager.CurrentSceneNo)
				{

				// Only solo races and the tutorial are forced to the faded-out state at once (0
				// seconds). Other scenes keep their current fade.
				case (int)eScene.RaceSolo	:
				case (int)eScene.Tutorial	:
					if (!Fade.IsFadeOut) {
						Fade.FadeOut(0.0f);
					}
						break;
					}
					// The input count is reset on every scene initialization.
					MirarixInput.ResetCount ();
				}
		
		
		public GameObject CreateCameraSet(bool camera3d, bool camera2d, bool cameraAR)
		{
		return null;
		}
		
		public void SetCameraEnable(bool camera3d, bool camera2dFore, bool camera2dRear, bool cameraAR)
		{
		}
		public bool IsBusy
		{
				get
				{
						// True until Start has loaded the Database. SceneChange and Couse_Jump
						// both wait on it.
						return (!_initialize);
				}
		}

		public bool isChangingScene {get; private set;}

		public void JumpScene(eScene scene)
		{
				JumpScene(scene, null);
		}
		public void JumpScene (eScene scene, object data)
		{
				StartCoroutine(SceneChange (scene, data, null, eSceneChange.Jump));
		}
		public void JumpFadeScene (eScene scene)
		{
				JumpFadeScene (scene, null);
		}
		public void JumpFadeScene (eScene scene, object data)
		{
				StartCoroutine(SceneChange (scene, data, I.Fade, eSceneChange.Jump));
		}
		public void CallFadeScene (eScene scene)
		{
				CallFadeScene (scene, null);
		}
		public void CallFadeScene (eScene scene, object data)
		{
				StartCoroutine(SceneChange (scene, data, I.Fade, eSceneChange.Call));
		}
		public bool ReturnFadeScene ()
		{
				bool ret = false;
				// When the scene stack is empty, no change starts and false is returned.
				if (0 < SceneManager.sceneStackNum)
				{
						StartCoroutine(SceneChange (eScene.None, null, I.Fade, eSceneChange.Return));
						ret = true;
				}
				return ret;
		}

		public bool LoadGameSaveData(int no)
		{
			byte[] bytes = null;
			string file = string.Format(GameSaveDataFile, no);
			bool ret = false;

			rSaveLoad.LoadState state = rSaveLoad.Load(file, out bytes, false);

			// Any state except Fail is decrypted from offset 0 with PSD. The result is false if
			// the load failed or GameData.Load rejects the bytes.
			if (state != rSaveLoad.LoadState.Fail)
			{
				byte[] decryptBytes = rEncryption.Decrypt(bytes, 0, PSD);
				ret = GameData.Load(decryptBytes);
			}
			return ret;
		}
		
		public bool SaveGameSaveData(int no)
		{
			string file = string.Format(GameSaveDataFile, no);
			bool ret = false;

			byte[] bytes = GameData.Store();

			// If GameData.Store returns null, nothing is written and false is returned.
			if (bytes != null)
			{
				MemoryStream mem = new MemoryStream();
				
				byte[] encBytes = rEncryption.Encrypt(bytes, PSD);
				mem.Write(encBytes, 0, encBytes.Length);
				ret = rSaveLoad.Save(file, mem.ToArray());
			}
			else
			{
				ret = false;
			}
			return ret;
		}
		
		enum eSceneChange
		{
				Jump,
				Call,
				Return,
		}

		public static void CreateInstance()
		{
				if (_instance == null)
				{
						print ("New GameManager Instance");
						GameObject go = new GameObject ("GameManager");
						DontDestroyOnLoad (go);
						// AddComponent runs Awake right away, so Initialize has finished before
						// the instance is returned.
						_instance = go.AddComponent<GameManager> ();
				}
		}
		
		public static void DestroyInstance()
		{
				if (_instance != null)
				{
						Destroy(_instance.gameObject);
						_instance = null;
				}
		}

		public static bool IsRunnning()
		{
			return (null != _instance && _instance.running);
		}
		
		/**
		 * Instance
		 */
		public static GameManager I
		{
				get
				{
						if (_instance == null)
						{
								CreateInstance();
						}
						return _instance;
				}
		}
		
		~GameManager()
		{
				
		}
		
		/**
		 * Awake
		 */
		private void Awake()
		{
			running = true;
				// The first instance is kept, but any later GameManager still runs Initialize.
				if (_instance == null)
				{
						_instance = this;
				}
				Initialize();
		}
		
		
		/**
		 * Start
		 */
		protected IEnumerator Start()
		{
				_initialize = false;

				// Setup waits while the screen is in portrait (width less than height), then sets
				// the graphics size again in landscape.
				while (Screen.width < Screen.height) 
						yield return 0;
	
				rGraphics.I.Initialize(new rVector2(1136.0f, 640.0f));
				
				while (!AppendFileManager.IsReady)
				{
						yield return 0;
				}
				AppendFileManager.GetAssetBundle("SE.unity3d");

				var loader = AppendFileManager.GetFile<Database> ("Database.unity3d", "Database");
				while(!loader.IsReady)
						yield return 0;

				Database = loader.File as Database;
				// The loader is released once the Database object has been taken from it.
				AppendFileManager.Release(loader);
				rUnityUtility.StartCoroutine(this, MirarixInput.CountProc());
				
				_initialize = true;

				yield break;
		}	

		protected override void Update()
		{
				base.Update();
		}
		private void OnDestroy()
		{
		}

		void OnApplicationQuit()
		{
				print("Quit");
				running = false;
		}

		IEnumerator SceneChange (eScene scene, object data, rIFade fade, eSceneChange type)
		{
				// Touch input is off and isChangingScene is true for the whole change. Both are
				// cleared only at the end.
				isChangingScene = true;
				Touch.Invalid = true;
				
				_loadingSWF.Visible = true;
				print ("SceneChange 2");
				// The fade is skipped when none is passed (the JumpScene overloads) or when the
				// screen is already faded out.
				if (null != fade && !fade.IsFadeOut)
				{
						// Fade out if fade instance is.
						fade.FadeOut(FadeTime);
						Touch.Invalid = true;
						
						while (fade.IsBusy)
								yield return 0;

						yield return 0;
				}
				
				SoundManager.Stop();
				print ("SceneChange 3");
				// Slot 0 is saved on every scene change, and the result is ignored.
				SaveGameSaveData (0);

				print ("SceneChange 4");
				// Collecting, waiting for finalizers and collecting again also frees objects that
				// were released by finalizers, before unused assets are unloaded.
				System.GC.Collect();
				System.GC.WaitForPendingFinalizers();
				System.GC.Collect();
				yield return Resources.UnloadUnusedAssets ();
				print ("SceneChange 5");

				if (type == eSceneChange.Call)
				{
						I.SceneManager.CallScene ((int)scene, data);
				}
				else if (type == eSceneChange.Jump)
				{
						I.SceneManager.JumpScene ((int)scene, data);
				}
				else
				{
						I.SceneManager.ReturnScene ();
						// For a return, scene is read back after the pop, so the fade-in check
						// below uses the scene being returned to.
						scene = (eScene)I.SceneManager.CurrentSceneNo;
				}
				print ("SceneChange 7");
				yield return 0;
				yield return 0;
				
				InitializeForSceneChange();
				print ("SceneChange 8");

				while (IsBusy)
						yield return 0;
				print ("SceneChange 9");
				// Race-type scenes stay faded out with the loading icon on. They fade in
				// themselves, as Couse_Jump does.
				if (
						scene != eScene.RaceSolo
						&& scene != eScene.RaceMulti
						&& scene != eScene.Tutorial
						&& scene != eScene.Course_Jump
				   ) {
					// Fade in if next scene is not race !
					_loadingSWF.Visible = false;
					if (null != fade)
					{
							fade.FadeIn(FadeTime);
							while (fade.IsBusy)
									yield return 0;
					}
				}

			print ("SceneChange 10");
				Touch.Invalid = false;
				Touch.Invalid = false;
				isChangingScene = false;
		}
		
		private IEnumerator CopyAssetBundleFromLoacl()
		{
				yield break;
		}
}
