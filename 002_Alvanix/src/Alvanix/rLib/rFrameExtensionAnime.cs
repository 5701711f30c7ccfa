/*
 * Swaps character textures at chosen frames of whichever Animation clip is playing. When Update
 * sees a new clip start, it reads a binary .dat file named after that clip from the streaming
 * path, deserializes it into FrameExtensionData entries, and adds one AnimationEvent per entry to
 * the clip. Each event carries its entry index, which AnimationEventForAnimationManager turns into
 * a texture name to load from Resources and place on matching child skinned meshes. The
 * deserialized array is kept in _data, which the event handler reads.
 */
using UnityEngine;
using System;
using System.IO;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;
using ImportData;

namespace Alvanix.rLib
{
	/// <summary>
	/// （未確定）任意フレームのアニメーションに対してテクスチャ変更処理が行いたい場合、そのキャラクタに設定します。
	/// ※設定キャラクタに設定済みの Animation コンポーネントに専用のアニメーションイベントを配置します。
	/// </summary>
	public class rFrameExtensionAnime : MonoBehaviour, rIExAnime
	{
		public UnityEngine.Object _source;
		public string _sourcePath;
		public string _textureDirectory;       // テクスチャのあるディレクトリを指定します。

		// Use this for initialization
		void Start()
		{
			_targetAnimation = GetComponent<Animation>();
		}

		// Update is called once per frame
		void Update()
		{
			AnimationState playAnimationState = null;
			// Takes the first clip that reports playing; if several play at once, the rest are
			// ignored.
			foreach (AnimationState itrAnimationState in _targetAnimation)
			{
				if (_targetAnimation.IsPlaying(itrAnimationState.name))
				{
					playAnimationState = itrAnimationState;
					break;
				}
			}

			if (_targetAnimation.isPlaying && (playAnimationState != null))
			{
				// Work happens only on a change of clip, so the file is read once per switch and
				// not every frame.
				if ((_nowAnimationClip == null) || (_nowAnimationClip.name != playAnimationState.clip.name))
				{
					_nowAnimationClip = playAnimationState.clip;

					// ＤＡＴファイル読込みしてイベント設定
					rFile datfile;
					datfile = new rFile();

					string fname;
					// The data file name is the clip name up to its first space, e.g. a clip named
					// "walk 1" reads walk.dat.
					fname = _nowAnimationClip.name.Split(' ')[0];
					// Read through its URL and waited for, so the bytes are there.
					if (datfile.Open(rFile.GetStreamingFileURL(_sourcePath + "/" + fname + ".dat")) && datfile.ReadAllWait())
					{
						BinaryFormatter Formatter = new BinaryFormatter();
						// Restricts which types the stream may create; a disallowed type makes
						// Deserialize throw SerializationException.
						Formatter.Binder = new ImportDataBinder();
						MemoryStream Stream = new MemoryStream(datfile.Bytes);
						FrameExtensionData[] FaceData = (FrameExtensionData[])Formatter.Deserialize(Stream);
						if (FaceData != null)
						{
							int eventCount = 0;
							// Only the first entry's dates become events; an empty array gives
							// zero events but is still stored in _data.
							if (FaceData.Length > 0)
							{
								eventCount = FaceData[0].dates.Length;
							}
							Debug.Log("face data num:" + eventCount);

							for (int cnt = 0; cnt < eventCount; cnt++)
							{
								AnimationEvent animationEvent = new AnimationEvent();
								animationEvent.functionName = "AnimationEventForAnimationManager";
								animationEvent.objectReferenceParameter = this;
								animationEvent.intParameter = cnt;
								// Event times are in seconds, so the frame is divided by the
								// clip's rate: frame 45 in a 30 fps clip fires at 1.5 s.
								animationEvent.time = FaceData[0].dates[cnt].frame / _nowAnimationClip.frameRate;
								_nowAnimationClip.AddEvent(animationEvent);

								// ログ
								string log = string.Empty;
								log += "  [" + cnt + "]";
								log += " fileNo:" + FaceData[0].dates[cnt].fileNo;
								log += " tex:" + this.GetAnimationSetName(FaceData, cnt);
								log += " frame:" + FaceData[0].dates[cnt].frame;
								log += " time:" + animationEvent.time;
								Debug.Log(log);
							}

							_data = FaceData;
						}
					}
				}
			}
		}
		private void SetData(FrameExtensionData[] data)
		{
			_data = data;
		}

		public void OnCall()
		{
		}

		/// <summary>
		///	アニメーションイベント用関数
		/// </summary>
		private void AnimationEventForAnimationManager(AnimationEvent ev)
		{
			// The index set on each event selects the matching dates entry in _data[0].
			int index = ev.intParameter;

			string sourceName = _data[0].textureName;
			// The name loses its last extension, then everything after its last remaining dot,
			// which the fileNo replaces: "face.01.png" with fileNo 3 becomes "face.3".
			string textureName = sourceName.Substring(0, sourceName.LastIndexOf('.'));
			textureName = textureName.Substring(0, textureName.LastIndexOf('.') + 1) + _data[0].dates[index].fileNo;

			// 切り替わるテクスチャを設定してるSkinMeshRendererを検索
			SkinnedMeshRenderer[] skinnedMeshRenderer = transform.GetComponentsInChildren<SkinnedMeshRenderer>();

			// テクスチャの取得
			Texture2D tex2d = Resources.Load(_textureDirectory + textureName) as Texture2D;
			if (tex2d)
			{
				// 取得名から拡張子を除去
				string removeExtensionName = tex2d.name.Substring(0, tex2d.name.LastIndexOf('.'));

				// テクスチャを設定しているスキンメッシュを探索（拡張子除くファイル名で判定）
				foreach (SkinnedMeshRenderer skinnedMesh in skinnedMeshRenderer)
				{
					string beforeTextureName = skinnedMesh.material.mainTexture.name;
					int extensionPosition = beforeTextureName.LastIndexOf('.');
					// Only meshes whose current texture matches the loaded one by name without
					// extension are changed; a name with no dot, or with its only dot at the
					// start, is passed over.
					if ((0 < extensionPosition) && (beforeTextureName.Substring(0, extensionPosition) == removeExtensionName))
					{
						skinnedMesh.material.mainTexture = tex2d;       // テクスチャ差替え
					}
				}
			}
		}
		private Animation _targetAnimation;
		private AnimationClip _nowAnimationClip;
		private FrameExtensionData[] _data;

		/// <summary>
		/// Builds the same texture name as the event handler, for the log line only, and returns
		/// placeholder text when there is no data or no texture.
		/// </summary>
		private string GetAnimationSetName(FrameExtensionData[] frameExData, int index)
		{
			// データ不在ならＮＵＬＬ
			if (frameExData == null)
			{
				return "null";
			}

			if (frameExData.Length == 0)
			{
				return "Length 0";
			}

			string textureName = frameExData[0].textureName;
			string frameTextureName = textureName.Substring(0, textureName.LastIndexOf('.'));

			frameTextureName = frameTextureName.Substring(0, frameTextureName.LastIndexOf('.') + 1) + frameExData[0].dates[index].fileNo;
			Texture2D tex2d = Resources.Load(this._textureDirectory + frameTextureName) as Texture2D;
			if (tex2d)
			{
				// 取得名から拡張子を除去
				string removeExtensionName = tex2d.name.Substring(0, tex2d.name.LastIndexOf('.'));
				return removeExtensionName;

			}
			return "null";
		}

		public bool PlayAnime()
		{
			return true;
		}

		public bool StopAnime()
		{
			return true;
		}

		public bool UpdateAnime()
		{
			return true;
		}

		/// <summary>
		/// DATファイルの読込みで許可する型を ImportData の型と汎用コレクションに限定する
		/// </summary>
		private sealed class ImportDataBinder : SerializationBinder
		{
			public override Type BindToType(string assemblyName, string typeName)
			{
				// Allows types from assemblies whose names begin with ImportData, and from
				// mscorlib only System.Collections.Generic types. GetType with throwOnError true
				// makes an unresolvable name throw rather than return null.
				bool allowed = assemblyName.StartsWith("ImportData")
					|| (assemblyName.StartsWith("mscorlib") && typeName.StartsWith("System.Collections.Generic."));
				if (!allowed)
				{
					throw new SerializationException("Unexpected type: " + typeName);
				}
				return Type.GetType(typeName + ", " + assemblyName, true);
			}
		}
	}
}
