using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;

namespace Alvanix.rLib
{
    public class rFileManager : MonoBehaviour, IDisposable
    {
        private static rFileManager _sInstance;
        private List<rIFile> _fileList = new List<rIFile>();

        private rFileManager()
        {
        }
		
        public static rFileManager I
        {
            get{ return _sInstance; }
        }

        public static void CreateInstance()
        {
            // Made on its own GameObject, so StartCoroutine can run the callbacks.
            _sInstance = new GameObject("rFileManager").AddComponent<rFileManager>();
            // DontDestroyOnLoad keeps the manager and its running coroutines alive across scene
            // loads.
            DontDestroyOnLoad(_sInstance.gameObject);
        }

        public static void DestroyInstance()
        {
            _sInstance.Dispose();
            Destroy(_sInstance.gameObject);
            _sInstance = null;
        }

        public bool IsReading
        {
            get
            {
                return 0 < _fileList.Count;
            }
        }

        public bool IsReadingFile(rIFile file)
        {
            return _fileList.Contains(file);
        }

        public void Dispose()
        {
            _fileList.Clear();
        }

        public bool Regist(rIFile file)
        {
            return Regist(file, null);
        }

        public bool Regist(rIFile file, Action<rDataBuffer> postAction)
        {
            // A file that is already ready is not listed: its callback runs synchronously and
            // false is returned.
            if(file.IsReady)
            {
                if(postAction != null)
                {
                    postAction.Invoke(file.Buffer);
                }
                return false;
            }
            _fileList.Add(file);
            StartCoroutine(CallbackFunctin(file, postAction));
            return true;
        }
        
        public void Remove(rIFile file)
        {
            if(_fileList.Contains(file))
            {
                _fileList.Remove(file);
            }
        }

        IEnumerator CallbackFunctin(rIFile file, Action<rDataBuffer> postAction)
        {
            while(file.IsReading)
            {
                yield return 0;
            }
            if(postAction != null)
            {
                postAction.Invoke(file.Buffer);
            }
            // The callback runs even if Remove or Dispose dropped the file earlier, since the loop
            // above checks only IsReading.
            if(_fileList.Contains(file))
            {
                _fileList.Remove(file);
            }

            yield break;
        }

    }   
}
