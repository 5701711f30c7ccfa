/*
 * Saves and loads one object of the type parameter as indented UTF-8 XML under
 * rFile.GetDocumentFilePath(), and keeps a backup at the same path with an underscore appended.
 * Save copies the existing non-empty file to the backup before overwriting it. Load falls back to
 * the backup when the main file is missing, empty or unreadable, and returns null if nothing can
 * be read. Discard deletes both files.
 */
using UnityEngine;
using System.IO;
using System.Text;
using System.Xml.Serialization;
using System.Xml;

namespace Alvanix.rLib
{
	// ---------------------------------
	// ファイル上にデータの読み込み/保存を行う
	// ---------------------------------
		
	public class rSaveLoadXml< Type > where Type : class, rISaveData {
		
	// -------------
	// 初期化
	public rSaveLoadXml() {
	}
		
	public bool Save( string file, Type data ) {
		bool saved = true;
		try {
			string file_path = rFile.GetDocumentFilePath() + file;
			string bk_file_path = string.Format("{0}_", file_path);
			
			// 保存先が存在している場合は、バックアップを作る
			if( File.Exists( file_path ) ) {
				FileInfo finfo = new FileInfo( file_path );
				if( finfo.Length > 0 ) {
					// Empty files are not copied, so a backup from an earlier good save is not
					// overwritten by a zero-length file.
					File.Copy( file_path, bk_file_path, true );
				}
			}

			// ファイルを開く
			Stream wf = File.Open( file_path, FileMode.Create );
			// ストリームを作る
			XmlWriterSettings writerSettings = new XmlWriterSettings();
			writerSettings.Indent = true;
			writerSettings.Encoding = System.Text.Encoding.UTF8;
			MemoryStream wms = new MemoryStream();
			XmlSerializer writerSerializer = new XmlSerializer( typeof( Type ) );
			XmlWriter xw = XmlWriter.Create( wms, writerSettings );
			// 保存を行う
			writerSerializer.Serialize( xw, data );
			wf.Write( wms.ToArray(), 0, (int)wms.Length );
			wf.Close();
			
			// A zero-length file after writing is raised as MyException, which the catch below
			// rethrows to the caller; any other failure only makes Save return false.
			if( new FileInfo( file_path ).Length <= 0 ) {
				throw new MyException();
			}
		}
		catch( MyException e )
		{
			throw e;
		}
		catch( System.Exception ) {
			saved = false;
		}
		return saved;
	}
	
	public Type Load( string file ) {
		Type load_data = null;
		try {
			string file_path = rFile.GetDocumentFilePath() + file;
			Stream rf;
			try {
				rf = File.Open( file_path, FileMode.Open );
			}
			catch( FileNotFoundException ) {
				rf = null;
			}
			// A missing file leaves rf null, and an empty one is closed; in either case the backup
			// is opened instead, and if that fails too the outer catch runs.
			if( rf == null || rf.Length <= 0 ) {
				if( rf != null ) {
					rf.Close();
				}
				string bk_file_path = string.Format("{0}_", file_path);
				rf = File.Open( bk_file_path, FileMode.Open );
			}
			XmlSerializer ser = new XmlSerializer( typeof(Type) );
			byte[] data = new byte[rf.Length];
			rf.Read( data, 0, (int)(rf.Length) );
			rf.Close();
			MemoryStream ms = new MemoryStream( data );
			load_data = ser.Deserialize( ms ) as Type;
		}
		catch( System.Exception ) {
			// 読めなければ、バックアップを読む
			string bk_file = string.Format("{0}_", file);
			// Retries recursively with the backup name; that call appends a further underscore on
			// its own failure, so the recursion goes on only while such files exist.
			if( File.Exists( rFile.GetDocumentFilePath() + bk_file ) ) {
				load_data = Load( bk_file );
			}
		}
		return load_data;
	}
	
	public bool Discard( string file ) {
		bool result = false;
		try {
			string file_path = rFile.GetDocumentFilePath() + file;
			// File.Delete does not throw for a file that is absent, so result is still true when
			// neither file existed.
			File.Delete( file_path );
			File.Delete( string.Format("{0}_", file_path) );
			result = true;
		}
		catch( System.Exception ) {
		}
		return result;
	}
	
	private string UTF8ByteArrayToString(byte[] characters) {
		UTF8Encoding encoding = new UTF8Encoding();
		return encoding.GetString(characters);
	}
	
	private byte[] StringToUTF8ByteArray(string pXmlString) {
		UTF8Encoding encoding = new UTF8Encoding();
		return encoding.GetBytes(pXmlString);
	}
}

}
