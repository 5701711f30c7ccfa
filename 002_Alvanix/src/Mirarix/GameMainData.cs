/*
 * Defines the save data and how it becomes bytes: GameData.Store runs Serialize into a
 * MemoryStream, which writes GameData's own header through rSerializer and then the User, Option
 * and System sections in that order, each writing its own header followed by its fields. Load and
 * Create read the same bytes back through Deserialize, so every Deserialize must read exactly the
 * types and order its Serialize wrote. TemporaryData sits alongside for runtime-only values and is
 * never written or read. UserData also tracks car unlock states and the highest unlocked course.
 */
using UnityEngine;
using System;
using System.IO;
using System.Collections;
using System.Collections.Generic;
using Alvanix.rLib;
using Illumination;

namespace Mirarix
{
    #region gamedata
    /// <summary>
    /// ゲーム用ファイルデータ
    /// </summary>
    public class GameData : rISerializable
    {
        public UserData User { get; set; }
        public OptionData Option { get; set; }
        public SystemData System { get; set; }
        /// <summary>
        /// Temporary is never serialized, so after Create or a fresh GameData it always holds
        /// TemporaryData's constructor defaults.
        /// </summary>
        public TemporaryData Temporary { get; set; }

        public GameData()
        {
            //機能するデータバージョン
            Version = 0;

            //プレイヤーデータ
            User = new UserData();

            //ユーザー設定
            Option = new OptionData();

            //アプリ設定
            System = new SystemData();

            //アプリ処理用一時データ
            Temporary = new TemporaryData();
        }

        /// <summary>
        /// 保存
        /// </summary>
        /// <returns></returns>
        public byte[] Store()
        {
            using (var dest = new MemoryStream())
            {
                Serialize(dest);

                // ToArray copies the whole buffer regardless of the stream position, so no rewind
                // is needed after writing.
                return dest.ToArray();
            }
        }

        /// <summary>
        /// 読込み
        /// </summary>
        /// <returns></returns>
        public bool Load(byte[] data)
        {
            using (var src = new MemoryStream(data))
            {
                Deserialize(src);

                // The result only reflects whether the input array was non-empty; it is computed
                // after Deserialize has already run.
                return src.Length > 0;
            }
        }

        public static GameData Create(byte[] data)
        {
            var ret = new GameData();
            // The bool from Load is discarded, so callers get a GameData even for empty input.
            ret.Load(data);
            return ret;
        }

        public void Format()
        {

        }

        private byte[] _uniqueID;

        public short Version { get; set; }

        // シリアライズしてストリームに出力
        public void Serialize(Stream dest)
        {
            // Forces version 0 before writing, so a saved header always carries 0 whatever was
            // loaded.
            Version = 0;

            rSerializer.Serialize(dest, this);  //バージョン

            // Section order here must match Deserialize below; swapping two lines would make each
            // section read another's bytes.
            User.Serialize(dest);
            Option.Serialize(dest);
            System.Serialize(dest);
        }

        // ストリームからデータをデシリアライズ
        public void Deserialize(Stream src)
        {
            rSerializer.Deserialize(src, this); //バージョン

            User.Deserialize(src);
            Option.Deserialize(src);
            System.Deserialize(src);
        }
    }
    #endregion gamedata

    #region userdata
    /// <summary>
    /// ユーザーデータクラス
    /// </summary>
    public class UserData : rISerializable
    {
        public const int TotalScoreMax = 99999999;
        /// <summary>
        /// Per-car unlock state: GetCar moves Unavailable to Get, CheckNewCar moves Get to
        /// Available, CheckUsedCar moves Available to Used, and LostCar resets any state to
        /// Unavailable. The byte values are what Serialize writes, so renumbering them changes the
        /// meaning of existing saves.
        /// </summary>
        private enum IlluminationState : byte
        {
            Unavailable = 0x00,
            Get = 0x01,
            Available = 0x02,
            Used = 0x03,
        }
        /// <summary>
        /// Only two bits exist; Turn, Change, RegisterPermitted and ShivadeFlag are aliases of Use
        /// or Send, so testing one of them tests the same bit. Example: the constructor default Use
        /// | Send is 0x03.
        /// </summary>
        [Flags]
        public enum eNotificationState : byte
        {
            None = 0x00,
            Use = 0x01,
            Send = 0x02,
            Turn = Use,
            Change = Send,
            RegisterPermitted = Send,
            ShivadeFlag = Send,
        }

        //プレイヤーネーム
        public string Name { get; set; }

        //前回使用したジャイロの原点
        public rVector2i GravityOrigin { get; set; }

        /// <summary>
        /// SNSデータ登録フラグ 初回起動時にダイアログを表示させるため
        /// </summary>
        public int SNSSetFlag { get; set; }

        //チュートリアルフラグ
        public int TutorialFlag { get; set; }
        private int _totalScore = 0;

        // チャンピョンシップ参加フラグ セーブデータ
        public ChampSeq ChampshipJoinFlag { get; set; }

        /// <summary>
        /// ユニークID
        /// </summary>
        public string GUID { get; set; }

        //オンライン用UserID
        public int UserID { get; set; }

        /// <summary>
        /// オンライン用サムネイルURL
        /// </summary>
        public string IconUrl { get; set; }

        //アラートダイアログのフラグ
        public bool AlertDialogFlag { get; set; }

        //通知の許可状態
        public eNotificationState NotificationState { get; set; }

        //デバイストークン
        public byte[] DeviceToken { get; set; }

        /// <summary>
        /// Highest unlocked course number minus one. Example: at 0, courses 1 and below are
        /// available and NumberOfCourse is 1; GetCourse(3) raises it to 2, making courses up to 3
        /// available and NumberOfCourse 3.
        /// </summary>
        private sbyte _courseFlag;
        /// <summary>
        /// -1 means no newly unlocked course; otherwise it holds the last value GetCourse stored in
        /// _courseFlag.
        /// </summary>
        private sbyte _newCourseNo;

        /// <summary>
        /// One entry per car, 30 by default; Deserialize replaces it with the saved array, whose
        /// length may differ.
        /// </summary>
        private IlluminationState[] _illuminationFlag;

        public UserData()
        {
            _illuminationFlag = new IlluminationState[30];
            GravityOrigin = new rVector2i(0, -50);

            _courseFlag = 0;
            _newCourseNo = -1;

            //check
            ChampshipJoinFlag = ChampSeq.NOT_JOIN;

            //アラートダイアログ
            AlertDialogFlag = false;

            //通知の許可状態
            NotificationState = eNotificationState.Use | eNotificationState.Send;

            JoinOnlineNum = 0;
        }

        //---------------------------------------
        // 合算総合得点
        // 100000000以上になると表示が崩れるため99999999を上限とする
        //---------------------------------------
        public int TotalScore
        {
            get { return _totalScore; }
            // Example: 123456789 is stored as 99999999. Values below the cap, including negatives,
            // are stored unchanged.
            set { if (value < TotalScoreMax) { _totalScore = value; } else { _totalScore = TotalScoreMax; } }
        }
        public int JoinOnlineNum { get; set; }

        /// <summary>
        /// Reports the current array length, so after a load it follows the saved data rather than
        /// the constructor's 30.
        /// </summary>
        public int NumberOfCar
        {
            get { return _illuminationFlag.Length; }
        }
        /// <summary>
        /// The car methods index the array without bounds checks; an idx outside 0..NumberOfCar-1
        /// throws IndexOutOfRangeException.
        /// </summary>
        public bool IsAvailableCar(int idx)
        {
            return _illuminationFlag[idx] != IlluminationState.Unavailable;
        }
        public void GetCar(int idx)
        {
            // Only an Unavailable car is promoted, so awarding an owned car again does not mark it
            // new.
            if (_illuminationFlag[idx] == IlluminationState.Unavailable)
            {
                _illuminationFlag[idx] = IlluminationState.Get;
            }
        }
        public void LostCar(int idx)
        {
            _illuminationFlag[idx] = IlluminationState.Unavailable;
        }
        public void CheckNewCar(int idx)
        {
            if (_illuminationFlag[idx] == IlluminationState.Get)
            {
                _illuminationFlag[idx] = IlluminationState.Available;
            }
        }
        public void CheckUsedCar(int idx)
        {
            if (_illuminationFlag[idx] == IlluminationState.Available)
            {
                _illuminationFlag[idx] = IlluminationState.Used;
            }
        }
        public bool ExistNewCar()
        {
            return Array.Exists(_illuminationFlag, v => v == IlluminationState.Get);
        }
        /// <summary>
        /// True while any car is Available, meaning CheckNewCar has seen it but CheckUsedCar has
        /// not.
        /// </summary>
        public bool ExistUsedCar()
        {
            return Array.Exists(_illuminationFlag, v => v == IlluminationState.Available);
        }
        /// <summary>
        /// Iterator: the array is read as MoveNext is called, not when this method is called, and
        /// callers must drive the IEnumerator themselves since foreach needs an IEnumerable.
        /// </summary>
        public IEnumerator<Illumination.ID> GetNewCarList()
        {
            for (int i = 0; i < _illuminationFlag.Length; ++i)
            {
                if (_illuminationFlag[i] == IlluminationState.Get)
                {
                    yield return (Illumination.ID)i;
                }
            }
        }

        public int NumberOfCourse
        {
            get { return _courseFlag + 1; }
        }
        public bool IsAvailableCourse(int idx)
        {
            return idx - 1 <= _courseFlag;
        }
        /// <summary>
        /// Only raises the unlock level, never lowers it; (sbyte)(idx - 1) wraps to a negative
        /// value when idx is above 128.
        /// </summary>
        public void GetCourse(int idx)
        {
            if (_courseFlag < idx - 1)
            {
                _courseFlag = (sbyte)(idx - 1);
                _newCourseNo = (sbyte)(idx - 1);
            }
        }
        public int NewCourse
        {
            get { return _newCourseNo; }
        }
        /// <summary>
        /// The idx argument is not read.
        /// </summary>
        public void CheckNewCourse(int idx)
        {
            _newCourseNo = -1;  //今は全部一度にチェックする
        }


        //---------------------------------------

        public short Version { get; set; }
        public void Serialize(Stream dest)
        {
            Version = 0;

            rSerializer.Serialize(dest, this);      //バージョン

            rSerializer.Serialize(dest, Name);
            // The enum array is converted to bytes so it is written with the byte[] overload that
            // Deserialize reads back.
            rSerializer.Serialize(dest, Array.ConvertAll(_illuminationFlag, e => (byte)e));
            rSerializer.Serialize(dest, GravityOrigin.x);
            rSerializer.Serialize(dest, GravityOrigin.y);

            rSerializer.Serialize(dest, SNSSetFlag);
            rSerializer.Serialize(dest, TutorialFlag);
            rSerializer.Serialize(dest, TotalScore);
			rSerializer.Serialize(dest, GUID);
			rSerializer.Serialize(dest, UserID);
			rSerializer.Serialize(dest, IconUrl);
			
			rSerializer.Serialize(dest, _courseFlag);
			rSerializer.Serialize(dest, _newCourseNo);
			
			// Ver.1.03追加
			rSerializer.Serialize(dest, (byte)NotificationState);

			rSerializer.Serialize(dest, DeviceToken);
			rSerializer.Serialize(dest, JoinOnlineNum);
        }
        public void Deserialize(Stream src)
        {
            rSerializer.Deserialize(src, this);     //バージョン

            Name = rSerializer.DeserializeString(src);
            _illuminationFlag = Array.ConvertAll(rSerializer.Deserialize(src, (byte[])null), v => (IlluminationState)v);
            // C# evaluates arguments left to right, so x is read before y, matching the write
            // order.
            GravityOrigin = new rVector2i(rSerializer.DeserializeInt32(src), rSerializer.DeserializeInt32(src));

            SNSSetFlag = rSerializer.DeserializeInt32(src);
            TutorialFlag = rSerializer.DeserializeInt32(src);
            // Goes through the setter, so a stored value above TotalScoreMax is clamped again on
            // load.
            TotalScore = rSerializer.DeserializeInt32(src);
			GUID = rSerializer.DeserializeString(src);
			UserID = rSerializer.DeserializeInt32(src);
			IconUrl = rSerializer.DeserializeString(src);

			_courseFlag = rSerializer.DeserializeInt8(src);
			_newCourseNo = rSerializer.DeserializeInt8(src);
			
			// Ver.1.03追加
			NotificationState = (eNotificationState)rSerializer.DeserializeUInt8(src);

			DeviceToken = rSerializer.Deserialize(src, DeviceToken);
			JoinOnlineNum = rSerializer.DeserializeInt32(src);
        }
    }
    #endregion userdata

    #region optiondata
    /// <summary>
    /// ユーザー設定
    /// </summary>
    public class OptionData : rISerializable
    {
        private bool _bgm;
        private bool _se;

        public OptionData()
        {
            //機能するデータバージョン
            Version = 0;

            //音量初期
            BgmVolume = 1.0f;
            SEVolume = 1.0f;

            //設定初期化
            _bgm = _se = true;
        }

        /// <summary>
        /// オーディオ
        /// </summary>
        public float BgmVolume { get; set; }
        /// <summary>
        /// BgmVolume and SEVolume are not serialized, so they return to 1.0 whenever an OptionData
        /// is constructed, including on load.
        /// </summary>
        public float SEVolume { get; set; }

        public bool Bgm
        {
            set { _bgm = value; }
            get { return _bgm; }
        }
        public bool Se
        {
            set { _se = value; }
            get { return _se; }
        }

        public short Version { get; set; }
        public void Serialize(Stream dest)
        {
            Version = 0;

            rSerializer.Serialize(dest, this);      //バージョン

            rSerializer.Serialize(dest, Bgm);
            rSerializer.Serialize(dest, Se);
        }
        public void Deserialize(Stream src)
        {
            rSerializer.Deserialize(src, this);     //バージョン

            Bgm = rSerializer.DeserializeBool(src);
            Se = rSerializer.DeserializeBool(src);
        }
    }
    #endregion optiondata

    #region systemdata
    /// <summary>
    /// アプリ設定等
    /// </summary>
    public class SystemData : rISerializable
    {
		/// <summary>
		/// Maps a file name to its version; Serialize writes it as separate key and value arrays.
		/// </summary>
		private Dictionary<string, int>	_appendFileVersions = new Dictionary<string, int>();
        public SystemData()
        {
            //機能するデータバージョン
            Version = 0;

			AppendFileVersion = "0";
            // Only EnentRaceTime, AppendFileVersion, the version map and UseOnline are saved; the
            // timing values, Fv2Car, MotorshowStartTime and MotorshowEndTime always start from
            // constructor values, the last two at 0.
            RaceWaitTime = 0;
            // The online race length in ms, the 117 s NetworkGameManager gives the HUD clock.
            RaceTimeLimit = 117000;
            JumpWaitTime = 0;
            Fv2Car = 0;
            //--------------
            //カウントダウン時間 
            //１分前に戻れないように変更
            //--------------
            CountDowmTime = 60000;
        }
        /// <summary>
        /// イベント用の時間
        /// </summary>
        public long EnentRaceTime { get; set; }

        /// <summary>
        /// モーターショー開始日
        /// </summary>
        public long MotorshowStartTime { get; set; }

        /// <summary>
        /// モーターショー終了日
        /// </summary>
        public long MotorshowEndTime { get; set; }
		
		public string AppendFileVersion { get; set; }
        public bool UseOnline { get; set; }
        public long RaceWaitTime { get; set; }
        public long RaceTimeLimit { get; set; }

        //ジャンプ演出用の時間
        public long JumpWaitTime { get; set; }
        /// <summary>
        /// The constructor sets 60000, one minute when read in milliseconds like RaceTimeLimit.
        /// </summary>
        public long CountDowmTime { get; set; }

		/// <summary>
		/// A missing name returns 0, indistinguishable from a stored 0; a null name throws
		/// ArgumentNullException from the dictionary.
		/// </summary>
		public int GetAppendFileVersion(string name)
		{
			if (_appendFileVersions.ContainsKey(name)) return _appendFileVersions[name];
			return 0;
		}
		public void SetAppendFileVersion(string name, int version)
		{
			if (_appendFileVersions.ContainsKey(name))
			{
				_appendFileVersions[name] = version;
			}
			else
			{
				_appendFileVersions.Add(name, version);
			}
		}
		
		
		public int Fv2Car { get; set; }

        public short Version { get; set; }
        public void Serialize(Stream dest)
        {
            Version = 0;

            rSerializer.Serialize(dest, this);          //バージョン

            rSerializer.Serialize(dest, EnentRaceTime);
			rSerializer.Serialize(dest, AppendFileVersion);
			// Keys and Values of an unmodified Dictionary enumerate in matching order, so the two
			// arrays stay parallel.
			rSerializer.Serialize(dest, System.Linq.Enumerable.ToArray(_appendFileVersions.Keys));
			rSerializer.Serialize(dest, System.Linq.Enumerable.ToArray(_appendFileVersions.Values));
			rSerializer.Serialize(dest, UseOnline);
        }
        public void Deserialize(Stream src)
        {
            rSerializer.Deserialize(src, this);         //バージョン

            EnentRaceTime = rSerializer.DeserializeLong(src);
			AppendFileVersion = rSerializer.DeserializeString(src);
			// Replaces the map, so entries set before loading are dropped.
			_appendFileVersions = new Dictionary<string, int>();
			string[] keys = null;
			keys = rSerializer.Deserialize(src, keys);
			int[] values = null;
			values = rSerializer.Deserialize(src, values);
			// Pairs keys and values by position, relying on both arrays having been written
			// together with equal length.
			for (int i = 0; i < keys.Length; ++i){
				_appendFileVersions.Add(keys[i], values[i]);
			}
			UseOnline = rSerializer.DeserializeBool(src);
        }
    }
    #endregion systemdata

    #region TemporaryData
    /// <summary>
    /// アプリ処理用一時データ
    /// セーブ項目でない
    /// </summary>
    public class TemporaryData
    {
        public TemporaryData()
        {
            HomeJumpSeq = HomeSeq.NONE;

            ChampshipRanking = 0;
            // 24 * 60 * 60 * 1000 = 86400000, the number of milliseconds in one day.
            ChampshipTime = 24 * 60 * 60 * 1000;
            JoinNum = 0;
            JumpLoader = null;
            JoinFlg = false;
        }
		
		/// <summary>
		/// 使用中のコレクションID
		/// </summary>
		public int UseIllumination { get; set; }


        /// <summary>
        /// 現在選択中のコース
        /// </summary>
        public int CurrentCourse { get; set; }

        /// <summary>
        /// 当日であることを確認。
        /// </summary>
        public HomeSeq HomeJumpSeq { get; set; }

        /// <summary>
        /// ミッションボタンを見せているかどうか。
        /// </summary>
        public bool DrawMissionButton { get; set; }

        /// <summary>
        /// チャンピョンシップ用各社順位 0はまだ受け取っていない時
        /// </summary>
        public int ChampshipRanking { get; set; }

        /// <summary>
        /// チャンピョンシップ用タイム
        /// </summary>
        public long ChampshipTime { get; set; }


        /// <summary>
        /// チャンピョンシップ用全体参加数
        /// </summary>
        public int JoinNum { get; set; }

        public int CarCount { get; set; }

		public AppendFileLoader JumpLoader { get; set; }
		
		public bool JoinFlg { get; set; }
    }
    #endregion TemporaryData
}
