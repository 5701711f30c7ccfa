/*
 * Holds application-wide constants: the version string and revision, server address templates for
 * downloading append files and checking versions, and the fixed lists of append asset bundle and
 * movie file names.
 */
using UnityEngine;
using System;
static public class MirarixApplication
{
    /// <summary>
    /// VersionChecker parses this as a float and compares it with the server's value; for example a
    /// server version of 1.06 marks this 1.05 build as old.
    /// </summary>
    public static readonly string Version = "1.05";
    public static readonly int Revision = 1;    // 製品のバージョン. -1の場合pre-releaseを表す
    public static readonly string SupportURL = "http://www.automaker.example/events/motorshow/";
    // 追加リソース取得URLフォーマット
    public static readonly string AppendVersionRequestURL = "http://res.gameres.example/resources.json?type={0}&since={1}";
    // 追加ファイルの取得サーバ用のDNSのエイリアスまたはIPアドレス
    public static readonly string AppendFileServerURL = "http://res.gameres.example/android/";

    public enum AppendFileEnv
    {
        pc,
        ios,
        android,
        development,
    }

    /// <summary>
    /// 27 bundle names: twenty single-player courses, one online course, then the jump scene,
    /// illumination, audio and database bundles.
    /// </summary>
    public static readonly string[]	AppendAssetBundleList = new string[]
    {
        "SingleCourse01.unity3d",
        "SingleCourse02.unity3d",
        "SingleCourse03.unity3d",
        "SingleCourse04.unity3d",
        "SingleCourse05.unity3d",
        "SingleCourse06.unity3d",
        "SingleCourse07.unity3d",
        "SingleCourse08.unity3d",
        "SingleCourse09.unity3d",
        "SingleCourse10.unity3d",
        "SingleCourse11.unity3d",
        "SingleCourse12.unity3d",
        "SingleCourse13.unity3d",
        "SingleCourse14.unity3d",
        "SingleCourse15.unity3d",
        "SingleCourse16.unity3d",
        "SingleCourse17.unity3d",
        "SingleCourse18.unity3d",
        "SingleCourse19.unity3d",
        "SingleCourse20.unity3d",
        "OnlineCourse01.unity3d",
        "JumpScene.unity3d",
        "Illumination.unity3d",
        "IlluminationG.unity3d",
        "BGM.unity3d",
        "SE.unity3d",
        "Database.unity3d",
    };

    /// <summary>
    /// Two videos, each listed as an .ogv file and an .mp3 file.
    /// </summary>
    public static readonly string[]	AppendMovieList = new string[]
    {
        "fv2_video1.ogv",
        "fv2_video2.ogv",
        "fv2_video1.mp3",
        "fv2_video2.mp3",
    };
}
