/*
 * Serves text either from a bundle downloaded into m_www or, when m_www is null, from Resources;
 * ClearData unloads and disposes the download so later reads fall back to Resources.
 */
using UnityEngine;

public class BundleResources : Singleton<BundleResources>
{
		public WWW m_www = null;

		public string LoadABText (string filename)
		{
			if (m_www != null) {
				AssetBundle assetBundle = m_www.assetBundle;
				UnityEngine.Object obj = assetBundle.LoadAsset (filename, typeof (TextAsset));

				return (obj as TextAsset).text;
			} else {
				TextAsset textAsset = Resources.Load (filename) as TextAsset;

				return textAsset.text;
			}
		
		}

		public string LoadText (string filename)
		{
			if (m_www != null) {
				// Returns the whole downloaded body; filename is used only on the Resources path.
				return m_www.text;
			} else {
				TextAsset textAsset = Resources.Load (filename) as TextAsset;

				return textAsset.text;
			}
		}

		public void ClearData ()
		{
			if (m_www != null) {
				if (m_www.assetBundle != null) {
					m_www.assetBundle.Unload (false);
				}
				m_www.Dispose ();
				m_www = null;
			}
		}
}
