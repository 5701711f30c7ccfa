/*
 * Wraps one rFile download and reports its readiness, progress, byte size and error. Once the file
 * is null or closed, it reports a finished state with no error: ready, progress 1, size 0.
 */
using Alvanix.rLib;

/// <summary>
/// contains downloading data.
/// </summary>
public class AppendFile
{
    private rFile _file;

    public AppendFile( rFile f )
    {
        _file = f;
    }

    public bool IsReady { get { return (null != _file && _file.IsOpen) ? _file.IsReady : true; } }
    public float Progress { get { return (null != _file && _file.IsOpen) ? _file.Progress : 1.0f; } }
    public long Size { get { return (null != _file && _file.IsOpen) ? _file.Length : 0; } }
    public bool IsError { get { return (null != _file && _file.IsOpen) ? _file.Error : false; } }
    public string ErrorMsg { get { return (null != _file && _file.IsOpen) ? _file.ErrorMsg : null; } }

    /// <summary>
    /// Nulls the field after disposing, so a second call does nothing and the properties fall back
    /// to that finished state.
    /// </summary>
    public void Dispose()
    {
        if ( null != _file )
        {
            _file.Dispose();
            _file = null;
        }
    }
}
