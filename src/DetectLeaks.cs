/*
 * Reports the memory use of loaded Unity objects, both on screen and in text files under a fixed
 * local directory. The OnGUI panel shows live per-type object counts, and its buttons write
 * texture sizes, a bundle file, or a full object dump through DumpObjects. DumpObjects walks every
 * object Unity reports as loaded, tallies them by exact runtime type, logs each one above 1024
 * bytes, and ends with totals and the per-type counts. Each dump recreates its file, so an earlier
 * dump of the same name is overwritten.
 */
using UnityEngine;
using System.Collections.Generic;
using System.IO;

public class DetectLeaks : MonoBehaviour {
	static string win_localPath = "c:/GameData/";
	static string android_localPath = "sdcard/GameData/";

	/// <summary>
	/// Every dump file name is appended directly to this prefix, which returns the sdcard path and
	/// already ends in a slash.
	/// </summary>
	static string LocalPath {
		get { return android_localPath; }
	}

	public static void DumpObjects( ) {
		// FindObjectsOfTypeAll also returns assets and hidden objects outside the scene, so this
		// covers more than the panel's FindObjectsOfType counts.
		Object[] loadedObjects = Resources.FindObjectsOfTypeAll( typeof(UnityEngine.Object) );

		// Keyed by exact runtime type, so Texture2D and RenderTexture objects are tallied
		// separately.
		Dictionary< System.Type, int > _objects = new Dictionary< System.Type, int >(  );

		FileStream _stream = new FileStream( LocalPath + "profile.txt", FileMode.Create, FileAccess.Write );
		StreamWriter _writer = new StreamWriter( _stream );
		int totalBytes = 0;
		for( int _i = 0; _i < loadedObjects.Length; _i++ ) {
			UnityEngine.Object obj = loadedObjects[_i];

			if( _objects.ContainsKey( obj.GetType( ) ) ) {
				_objects[obj.GetType( )]++;
			} else {
				_objects.Add( obj.GetType( ), 1 );
			}

			// Every size is added to totalBytes, but only objects above 1024 bytes get their own
			// line; a 900-byte mesh adds 900 to the total and writes nothing.
			int size = Profiler.GetRuntimeMemorySize( obj );
			if( size > 1024 ) {
				// Exact type comparison, so a subclass of Texture2D falls to the generic branch
				// and is written without its name.
				if( obj.GetType( ) == typeof( Texture2D ) ) {
					Texture2D texture = obj as Texture2D;
					_writer.WriteLine( obj.GetType( ) + " name:" + texture.name + ":" + size );
				}  else if( obj.GetType( ) == typeof( AudioClip ) ) {
						AudioClip audio = obj as AudioClip;
						_writer.WriteLine( obj.GetType( ) + " name:" + audio.name + ":" + size );
				} else {
					_writer.WriteLine( obj.GetType( ) + ":" + size );
				}
			}
			totalBytes += size;
		}
		// Passing true forces a collection before the managed heap is measured; integer division
		// means 3,000,000 bytes is written as 2929.
		_writer.WriteLine( "GC(M):" + System.GC.GetTotalMemory( true ) / 1024 );
		_writer.WriteLine( "Count(M):" + totalBytes / 1024 );
		_writer.WriteLine( "Object:" + loadedObjects.Length );

		foreach( KeyValuePair< System.Type, int > singleObject in _objects ) {
			_writer.WriteLine( singleObject.Key + ":" + singleObject.Value );
		}
		// The writer is closed first so its buffered text reaches the stream before the stream
		// closes.
		_writer.Close( );
		_stream.Close( );
	}

	void OnGUI( ) {
		GUILayout.BeginArea( new Rect( 30f, 30f, 230f, 350f ), GUI.skin.box );

		// These counts are recomputed on every OnGUI call; FindObjectsOfType sees only active
		// loaded objects, while the Resource lines use FindObjectsOfTypeAll to include assets.
		GUILayout.Label( "All " + FindObjectsOfType( typeof(Object) ).Length );
		GUILayout.Label( "Textures " + FindObjectsOfType( typeof(Texture) ).Length );
		GUILayout.Label( "Resource Textures " + Resources.FindObjectsOfTypeAll( typeof(Texture) ).Length );
		GUILayout.Label( "AudioClips " + FindObjectsOfType( typeof(AudioClip) ).Length );
		GUILayout.Label( "Meshs " + FindObjectsOfType( typeof(Mesh) ).Length );
		GUILayout.Label( "Materials " + FindObjectsOfType( typeof(Material) ).Length );
		GUILayout.Label( "GameObjects " + FindObjectsOfType( typeof(GameObject) ).Length );
		GUILayout.Label( "Resource GameObejcts " + Resources.FindObjectsOfTypeAll( typeof(GameObject) ).Length );
		GUILayout.Label( "Components " + FindObjectsOfType( typeof(Component) ).Length );
		GUILayout.Label( "Renderer " + FindObjectsOfType( typeof(Renderer) ).Length );


		if( GUILayout.Button( "Dump Texture" ) ) {
			// Each texture's name, width and height go to both the console and txtout.txt.
			Texture[] textures = Resources.FindObjectsOfTypeAll( typeof(Texture) ) as Texture[];

			FileStream _stream = new FileStream( LocalPath + "txtout.txt", FileMode.Create, FileAccess.Write );
			StreamWriter _writer = new StreamWriter( _stream );

			for( int _i = 0; _i < textures.Length; ++_i ) {

				Debug.Log( "Texture info:" + textures[_i].name + "|\t" + textures[_i].width + "|\t" + textures[_i].height );
				_writer.WriteLine( "Texture info:" + textures[_i].name + "|\t" + textures[_i].width + "|\t" + textures[_i].height );
			}
			_writer.Close( );
			_stream.Close( );

		}

		if( GUILayout.Button( "Dump Bundle" ) ) {

			AssetBundle[] bundles = Resources.FindObjectsOfTypeAll( typeof(AssetBundle) ) as AssetBundle[];

			FileStream _stream = new FileStream( LocalPath + "bundle.txt", FileMode.Create, FileAccess.Write );
			StreamWriter _writer = new StreamWriter( _stream );


			for( int _i = 0; _i < bundles.Length; ++_i ) {
				if( bundles[_i].mainAsset != null ) {
					continue;
				}
			}
			_writer.Close( );
			_stream.Close( );
		}

		// Writes the full object report to profile.txt via the static dump.
		if( GUILayout.Button( "Dump Object" ) ) {
			DumpObjects( );
		}


		GUILayout.EndArea( );
    }
}
