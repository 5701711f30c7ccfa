using UnityEngine;

using System;
using System.Collections;
using System.Reflection;
using System.IO;

namespace Alvanix.rLib
{
    public class rFile : System.IDisposable, rIFile
    {
		protected rDataBuffer _fileBuffer;
        protected bool     _wait    = false;
        protected WWW       _www     = null;
        protected UnityEngine.Object _resource = null;

        public rDataBuffer Buffer
        {
            // Fills _fileBuffer lazily from the WWW bytes on first read, so it stays null for a
            // file loaded from Resources.
            get { if(_fileBuffer == null && Bytes != null) { _fileBuffer = Bytes; } return _fileBuffer; }
            protected set{ _fileBuffer = value; }
        }
        public byte[] Bytes
        {
            get { return ((_www != null) ? _www.bytes : null); }
        }

        public string Text
        {
            get { return ((_www != null) ? _www.text : null); }
        }

        public Texture Texture
        {
            get { return ((_www != null) ? _www.texture : _resource as Texture); }
        }

        public AudioClip AudioClip
        {
            get { return ((_www != null) ? _www.audioClip : _resource as AudioClip); }
        }

        public AssetBundle AssetBundle
        {
            get { return ((_www != null) ? _www.assetBundle : _resource as AssetBundle); }
        }

        public long Length
        {
            // Uses the WWW size when there is one, then the buffer length, and 0 when neither
            // exists.
            get { return ((_www != null) ? _www.size : (_fileBuffer != null) ? _fileBuffer.Length : 0); }
        }

        public string Name
        {
            get; private set;
        }
		

        public bool IsOpen
        {
            get { return (_www != null); }
        }

        public bool IsReading
        {
            // A file from Resources is never reading.
            get { return _www != null && !_www.isDone; }
        }

        public bool IsReady
        {
            get { return (_www != null) ? _www.isDone : (_resource != null); }
        }

        public bool Error
        {
            get 
            { 
                // Without a WWW this is true whenever no resource was loaded, so a freshly built
                // rFile reports an error.
                return (_www != null) ? _www.error != null : _resource == null; 
            }
        }

        public string ErrorMsg
        {
            get  { return (_www != null) ? _www.error : null; }
        }

        public float Progress
        {
            get { return (_www != null) ? _www.progress : 1; }
        }



        public rFile(){}
        public rFile(string fname)
        {
            // This only starts the load; for a URL, completion still needs ReadAllWait or polling.
            OpenWait(fname);
        }
		
        public rFile(string fname, bool async)
		{
            if(!async)
            {
                OpenWait(fname);
            }
            else{
                Open(fname);
            }
		}
		public void Dispose()
		{
			Close();
		}
		
		/// <summary>
		/// 非同期読み込み
		/// </summary>
		public bool Open(string name)
		{
            Name = name;

			Close();
            // Close runs first, so a previous WWW is disposed and the buffer cleared before the
            // new load replaces them.
            if(0 <= name.IndexOf("://"))
            {
                _www  = new WWW(name);
                // True here only means that no error was set when the WWW was created; the
                // download can still fail later.
                return _www.error == null;
            }
            _resource = Resources.Load(name);
            return _resource != null;
		}

        public virtual bool ReadAll()
        {
            return true;
        }
		
		/// <summary>
		/// 同期読み込み
		/// </summary>
		public bool OpenWait(string name)
		{
            Name = name;

            if(0 <= name.IndexOf("://"))
            {
                _www  = new WWW(name);

                return _www.error == null;
            }
            _resource = Resources.Load(name);
            return _resource != null;
		}

        /// <summary>
        /// buffer : 読み込む先のバッファ
        /// pos    : 読み込む位置
        /// size   : 読むサイズ
        /// </summary>
        public int ReadWait(byte[] buffer, int pos, int size)
        {
            if(_www.error != null)
            {
                return 0;
            }
            
            while(!_www.isDone);

            // Caps size at the data left after pos.
            if(_www.bytes.Length - pos < size)
            {
                // Example: with 100 bytes, pos 90 and size 20, size is capped to 10, and the data
                // lands at buffer index 0, not at pos.
                size = _www.bytes.Length - pos;
            }

            Array.Copy(_www.bytes, pos, buffer, 0, size);
            return size;
        }


        /// <summary>
        /// データが見たになまでのすべてのバイトデータを読み込む
        /// </summary>
        public virtual bool ReadAllWait()
        {
            // Blocks the calling thread by spinning on isDone, then reports success when no WWW
            // error was set.
            if(_www.error != null)
            {
                return false;
            }
            
            while(!_www.isDone);

            return _www.error == null;
        }

        /// <summary>
        /// ローカルキャッシュから読み込み
        /// なければ存在なければ、ネットから落としてくる
        /// </summary>
        public bool OpenCache(string name, int version)
        {
            Name = name;
			Close();
            if(0 <= name.IndexOf("://"))
            {
                // The version selects the cached copy; a different version number makes Unity
                // download the file again.
                _www  = WWW.LoadFromCacheOrDownload(name, version);
                return _www.error == null;
            }
            _resource = Resources.Load(name);
            return _resource != null;
        }



        public bool OpenStreamingAsset(string name)
        {
            return Open(GetStreamingFileURL(name));
        }

        /// <summary>
        /// サイズがすべて読み終わるまでブロッキングする
        /// </summary>
        /// <param name="name">Name.</param>
        public IEnumerator ReadYield(string name)
        {
            // Meant to run as a coroutine: it yields once per frame until the WWW finishes, and
            // ends at once if an error is already set.
            if(_www.error != null)
            {
                yield break;
            }
            while(!_www.isDone)
            {
                yield return 0;
            }
        }

        /// <summary>
        /// データを閉じる
        /// </summary>
        public void Close()
        {
            if(_www != null)
            {
                // _resource is not cleared, so Texture, AudioClip and IsReady still see a
                // Resources object after Close.
                _www.Dispose();
                _www = null;
            }
            _fileBuffer = null;
        }


        /// <summary>
        /// URLを変換する
        /// </summary>
        public static string ConvertURL(string name)
        {
            return "file://" + name;
        }

        public static string GetContentFilePath(string name)
        {
            return GetStreamingFilePath(name);
        }
        
        public static string GetStreamingFileURL(string name)
        {
            // Android's streaming path is a URL already (jar:file://...).
            string path = GetStreamingFilePath(name);
            return (0 <= path.IndexOf("://")) ? path : ConvertURL(path);
        }
        
        public static string GetStreamingFilePath(string name)
        {
            return Application.streamingAssetsPath + "/" + name;
        }

        public static string GetCacheFilePath(string name)
        {
            return Application.persistentDataPath + "/" + name;
        }

        public static string GetTemporaryFilePath(string name)
        {
            return Application.temporaryCachePath + "/" + name;
        }

        public static string GetTemporaryFileURL(string name)
        {
            return ConvertURL(rFile.GetTemporaryFilePath(name));
        }


        /// <summary>
        /// ドキュメントフォルダを取得する
        /// </summary>
        public static string GetDocumentFilePath()
        {
            return Application.persistentDataPath + "/";
        }

        /// <summary>
        /// バイナリーデータを読み込み
        /// ※対象ファイルはビルトインリソースにしておかないといけないので注意
        /// </summary>
        public static byte[] GetAssemblyFile(string file)
        {
            Assembly asm = Assembly.GetExecutingAssembly();
            // The name must be the full manifest resource name in the executing assembly; a name
            // that is not found throws FileNotFoundException.
            if(asm.GetManifestResourceInfo(file) == null)
            {
                throw new FileNotFoundException("File not found.", file);
            }
            Stream s = asm.GetManifestResourceStream(file);
            // The whole stream is read into one array sized to its length.
            byte[] bytes = new byte[s.Length];
            s.Read(bytes, 0, bytes.Length);
            return bytes;
        }

    }

}
