/*
 * Downloads a URL in a coroutine on this component and hands the response text to the callback; on
 * a WWW error it only logs, and the callback is not called.
 */
using System.Collections;
using UnityEngine;

public class DataLoader : MonoBehaviour
{
		public delegate void finishCallback (string text);

		private string m_url;

		public void LoadFile (string url, finishCallback callback)
		{
				m_url = url;
				StartCoroutine (wwwLoad (callback));
		}

		private IEnumerator wwwLoad (finishCallback callback)
		{
				WWW www = new WWW (m_url);
		
				yield return www;
		
				if (string.IsNullOrEmpty (www.error)) {
						if (callback != null) {
								callback (www.text);
						}
				} else {
						Debug.LogError ("www.error=" + www.error);
				}
		}
}
