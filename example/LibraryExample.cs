// The script of the "LibraryExample" level: prints a line on each rLib piece's event (3D buttons,
// GUI button, scroll list and its scrollbar, slider, frame-extension anime) and at its start makes
// the library's other calls once, printing each result.
using System.IO;
using System.Text;
using Alvanix.rLib;
using UnityEngine;

public class LibraryExample : MonoBehaviour
{
	public rButton[] buttons;
	public rGUIButton guiButton;
	public rScrollList list;
	public rSlider slider;
	public rFrameExtensionAnime anime;
	public Renderer face;

	float _scrollbar, _slider;
	Texture _face;

	public class Settings : rISaveData { public string Name; public int Volume; }

	class Actor : rIActor { public void Update(float deltaTime) { Debug.Log("rActorManager: actor updated by " + deltaTime + " s"); } }

	void Start()
	{
		// These starting values let LateUpdate print a line only when the scrollbar, slider or
		// shown texture changes, not on every frame.
		_scrollbar = list._scrollbar.value;
		_slider = slider.value;
		_face = face.material.mainTexture;

		// The temporary file gets a header for both entries and then their bytes in the same
		// order, and the using block closes it before rBindFile opens it.
		string path = Application.temporaryCachePath + "/example.bind";
		byte[][] entries = { new byte[] { 1, 2, 3 }, Encoding.ASCII.GetBytes("two") };
		using (var s = File.Create(path))
		{
			rBindFile.WriteHeader(s, entries);
			foreach (var e in entries) s.Write(e, 0, e.Length);
		}
		// An instance is created only when none exists yet, so a second LibraryExample does not
		// make another.
		if (rFileManager.I == null) rFileManager.CreateInstance();
		var bind = new rBindFile(rFile.ConvertURL(path), true);
		rFileManager.I.Regist(bind, data => {
			bind.ReadAllWait();
			// Entry 0 is printed as its numbers joined by commas (1,2,3) and entry 1 as ASCII text
			// (two).
			Debug.Log("rBindFile: " + data.Length + " bytes, " + bind.FileNum + " entries: " + string.Join(",", bind.GetFile(0).bytes) + " and " + Encoding.ASCII.GetString(bind.GetFile(1).bytes));
		});

		var xml = new rSaveLoadXml<Settings>();
		// Both calls use the same file name, so the load reads back what the save just wrote.
		bool saved = xml.Save("example.xml", new Settings { Name = "example", Volume = 7 });
		var loaded = xml.Load("example.xml");
		Debug.Log("rSaveLoadXml: saved " + saved + ", loaded " + loaded.Name + " volume " + loaded.Volume);

		// The first easing runs from 0 to 100 over 1 s, and the chained second one runs from 100
		// back to 0 over the next 1 s.
		var ease = new rEasing(EasingType.QuadraticOut);
		ease.Set(1f, 0f, 100f);
		var back = new rEasing(EasingType.Linear);
		back.Set(1f, 100f, 0f);
		ease.AddEasing(back);
		ease.Start();
		float half, later;
		// The two steps are 0.5 s and then 1 s, so the printed times are totals: 0.5 s and 1.5 s.
		ease.Add(0.5f, out half);
		ease.Add(1f, out later);
		Debug.Log("rEasing: 0 to 100 quadratic-out then back linear: " + half + " at 0.5 s, " + later + " at 1.5 s");

		// PI/2 radians is the 90 degrees named in the message.
		var q = rQuaternion.RotationAxis(new rVector3(0f, 0f, 1f), Mathf.PI / 2f);
		Debug.Log("rQuaternion: (1, 0, 0) turned 90 degrees about z is " + (Vector3)q.Transform(new rVector3(1f, 0f, 0f)) + "; rMesh: a 2x2 grid has " + rMesh.CreateMesh(2f, 2f, 2, 2).vertexCount + " vertices");

		var random = new rRandom(2024);
		int first = random.Next(1, 6), second = random.Next(1, 6);
		// The resumed generator gets the seed and the draw count after two draws, and the message
		// prints the next draw of each so the two can be compared.
		var resumed = new rRandom(random.Seed, random.Number);
		Debug.Log("rRandom: seed 2024 rolled " + first + ", " + second + "; resumed after " + random.Number + " draws both roll " + random.Next(1, 6) + " and " + resumed.Next(1, 6));

		rSimpleTask.CreateInstance();
		// The user task is registered before the system task, so the printout shows whether
		// priority, not registration order, decides which runs first; the user task also destroys
		// the instance.
		rSimpleTask.I.Regist(rSimpleTask.USER_PRIORITY, () => { Debug.Log("rSimpleTask: user task ran second"); rSimpleTask.DestroyInstance(); });
		rSimpleTask.I.Regist(rSimpleTask.SYSTEM_PRIORITY, () => Debug.Log("rSimpleTask: system task ran first"));

		// The "oncomplete" name must match the Moved method below, and "oncompletetarget" points
		// at this object, which has that method.
		riTween.MoveTo(anime.gameObject, iTween.Hash("position", new Vector3(-400f, -250f, 0f), "time", 0.5f, "oncomplete", "Moved", "oncompletetarget", gameObject));

		Debug.Log("rAnimationManager: frame anime registered " + rAnimationManager.Instance.Regist(anime));

		var cover = new rComponentCover<rButton>();
		cover.Init(new[] { buttons[0].transform.parent }, null);
		cover.Start();
		// This is read between Start and Finish, while the cover is in effect over the first
		// button's parent.
		bool hidden = !buttons[0].gameObject.activeSelf && !buttons[1].gameObject.activeSelf;
		cover.Finish();
		Debug.Log("rComponentCover: the two buttons hidden " + hidden + ", shown again " + (buttons[0].gameObject.activeSelf && buttons[1].gameObject.activeSelf));

		var actors = new rActorManager();
		actors.Regist(new Actor(), 0);
		actors.Update(0.5f);

		string order = "";
		var layers = new rRenderLayer("Root");
		// Front is registered first with priority 2 and Back with priority 1, so the order string
		// shows which one Render draws first.
		layers.Regist(new rRenderLayer("Front") { PreRenderProc = () => order += " Front" }, 2, null);
		layers.Regist(new rRenderLayer("Back") { PreRenderProc = () => order += " Back" }, 1, null);
		layers.Render();
		Debug.Log("rRenderLayer: drawn by priority:" + order);
	}

	void Moved() { Debug.Log("riTween: " + anime.name + " moved to " + anime.transform.position); }

	void LateUpdate()
	{
		foreach (var b in buttons) if (b.release) Debug.Log(b.name + " released");
		if (guiButton.release) Debug.Log(guiButton.name + " released");
		if (list.isSelected) Debug.Log("row " + list.selected + " selected");
		// The assignment inside the message stores the new value, so each change prints once.
		if (list._scrollbar.value != _scrollbar) Debug.Log("scrollbar value " + (_scrollbar = list._scrollbar.value));
		if (slider.value != _slider) Debug.Log("slider value " + (_slider = slider.value));
		if (face.material.mainTexture != _face) Debug.Log("frame shown: " + (_face = face.material.mainTexture).name);
	}
}
