/*
 * Fixed platform values: UniqueID returns a new five-byte array on each read, Language is always
 * Japanese, and IsEnterWithCircle is always true.
 */
using UnityEngine;


namespace Alvanix.rLib
{

    /// <summary>
    /// 各プラットフォーム依存の情報を集約したクラス
    /// </summary>
    public static class rTerminal
    {
        public enum Lang {
            Japanese,       // 日本
            English,        // 英語
            Etc,            // 汎用
        }

        public static byte[] UniqueID
        {
            get { return new byte[]{0x00, 0x01, 0x02, 0x03, 0x04}; }
        }

        public static Lang Language
        {
            get{ return Lang.Japanese; }
        }

        public static bool IsEnterWithCircle { get { return true; } }
    }
}
