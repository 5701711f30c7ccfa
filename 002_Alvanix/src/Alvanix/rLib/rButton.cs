using UnityEngine;

namespace Alvanix.rLib
{
	[RequireComponent(typeof(rBillboard))]
	public class rButton : rIButton, rITouchObject
	{
		/// <summary>
		/// After release, the pressed look is held for 0.1 s before it reverts in Update.
		/// </summary>
		private static readonly float BACK_SECONDS = 0.1f;

		#region Variable
		public static AudioClip s_CommonSE;


		bool _pushed;

		bool _oncursor;


		Vector3 _prevPos;


		float _backCnt;

		int _touchFrame = -1;
		#endregion Variable


		#region Enable..

		/// <summary>
		/// Is Enable
		/// </summary>
		public bool IsEnable {
			get;
			set;
		}

		/// <summary>
		/// Enableを設定する
		/// </summary>
		public override void SetEnable(bool enable)
		{
			// Disabled buttons are drawn at half alpha, and their input flags are cleared so a
			// stale press cannot fire.
			var c = this.renderer.sharedMaterial.color;
			if (enable)
			{
				c.a = 1.0f;
			} else
			{
				c.a = 0.5f;
			}

			this.renderer.material.color = c;

			hold = push = release = false;
			this.enabled = enable;
		}

		/// <summary>
		/// Enableを取得する
		/// </summary>
		/// <returns>
		/// The enable.
		/// </returns>
		public override bool GetEnable()
		{
			return this.enabled;
		}
		#endregion
		
		

		/// <summary>
		/// Collider（とりあえずこの条件で残している）
		/// </summary>
		public rCollider Collider {
			get;
			set;
		} = new rCollider();

		/// <summary>
		/// カメラ
		/// </summary>
		public rCamera Camera {
			get;
			set;
		}



		/// <summary>
		/// 精査しないと不要なので物議をかもしそうに
		/// </summary>
		public rTouchControllData touchData {
			get;
			private set;
		}

		/// <summary>
		/// タッチパネルにカーソルが乗った
		/// </summary>
		public void OnCursorIn(rTouchControllData tcdata)
		{
			if (!enabled)
				return;

			// A pending revert means the button is still pushed down: it goes back to its rest
			// position first, so that is what gets saved below. -1 then stops the timer, so it
			// cannot undo the hover look.
			if (0.0f <= _backCnt && !_style.hover.background)
				transform.localPosition = _prevPos;
			_backCnt = -1;

			if (_style.hover.background)
			{
				this.renderer.material.mainTexture = _style.hover.background;
			} else
			{
				this.renderer.material.color = new Color(0.7f, 0.7f, 0.7f, 0.7f);

				// The original position is saved so the 5-unit press offset can be undone later.
				_prevPos = transform.localPosition;
				transform.localPosition += new Vector3(0, -5, 0);
			}

			_oncursor = enabled;
		}

		/// <summary>
		/// タッチパネルからカーソルが移動した
		/// </summary>
		public void OnCursorOut(rTouchControllData tcdata)
		{
			if (!enabled)
				return;

			if (_style.normal.background)
			{
				this.renderer.material.mainTexture = _style.normal.background;
			}

			if (!_style.hover.background)
			{
				this.renderer.material.color = Color.white;
				transform.localPosition = _prevPos;
			}
			touchData = tcdata;
			_oncursor = false;
		}

		/// <summary>
		/// タッチパネル上にカーソルが存在した
		/// </summary>
		public void OnCursorOn(rTouchControllData tcdata)
		{
			if (!enabled)
				return;

			// カーソル情報修正
			touchData = tcdata;
			_oncursor = enabled;
		}

		/// <summary>
		/// タッチ開始
		/// </summary>
		public void OnTouchDown(rTouchControllData tcdata)
		{
			if (!enabled)
				return;

			if (enabled)
			{
				_pushed = push = true;
			}
			hold = release = false;
			touchData = tcdata;
			_touchFrame = Time.frameCount;
		}

		/// <summary>
		/// タッチ終了
		/// </summary>
		public void OnTouchUp(rTouchControllData tcdata)
		{
			if (!enabled)
				return;

			// Counts as a release only if this button saw the touch down and the finger was still
			// over it, or the press was within the same frame.
			release = enabled && _pushed && (push || _oncursor);
			drop = true;
			push = hold = false;
			_pushed = false;
			touchData = tcdata;
			_oncursor = false;
			_backCnt = BACK_SECONDS;
			_touchFrame = Time.frameCount;

			if (enabled)
			{
				// The sound plays on every touch-up, including those not counted as a release.
				rSoundManager.I.PlaySE(s_CommonSE, Vector3.zero);
			}
		}

		/// <summary>
		/// 横にスライド中
		/// </summary>
		public void OnTouchSlide(rTouchControllData tcdata)
		{
			if (!enabled)
				return;

			release = push = false;
			if (enabled)
			{
				hold = true;
			}
			touchData = tcdata;
			_touchFrame = Time.frameCount;
		}

		#region Main Method

		void Awake()
		{
			drop = release = hold = push = false;
			_backCnt = -1;
			// Registered in Awake and removed in OnDestroy, so these two calls must stay paired.
			rTouchController.I.Regist(this);
		}

		void Start()
		{
		}

		void OnDestroy()
		{
			rTouchController.I.Remove(this);
		}

		void Update()
		{
			// The flags stay set for a single frame and are cleared at the start of the next
			// frame's Update, whether the touch controller ran before or after this one.
			if (_touchFrame != Time.frameCount)
				drop = release = hold = push = false;

			// When the timer expires, the normal texture is restored; without a hover texture the
			// color and saved position are restored instead.
			if (0.0f <= _backCnt)
			{
				_backCnt -= Time.deltaTime;
				if (_backCnt <= 0.0f)
				{
					if (_style.normal.background)
					{
						this.renderer.material.mainTexture = _style.normal.background;
					}
				
					if (!_style.hover.background)
					{
						this.renderer.material.color = Color.white;
						transform.localPosition = _prevPos;
					}
					_backCnt = -1;
				}
			}
		}

		#endregion Main Method
	}
}
