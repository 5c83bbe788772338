/*
 * On wake, deletes every saved PlayerPrefs key and logs the current time and that time plus 326
 * seconds. At start, builds an alpha-blended, vertex-colored material from inline shader text and
 * records a start point and an end point; DrawLine turns pixel points into GL vertices.
 */
using UnityEngine;
using System;

public class TestG : MonoBehaviour {

	Vector3 _StartPoint=Vector3.zero;
	Vector3 _EndPoint=Vector3.zero;
	
	public Material m_mat;

	
	// Use this for initialization
	void Awake () {

		PlayerPrefs.DeleteAll();

		int count = 326;
		DateTime nowTime = System.DateTime.Now;
		Debug.Log ("set nowTime=" + nowTime);
		DateTime ee = nowTime.AddSeconds (count);
		Debug.Log("set ee=" + ee);

	
	}
	
	void Start(){
		m_mat = new Material( "Shader \"Lines/Colored Blended\" {" +
			                     "SubShader { Pass { " +
			                     "    Blend SrcAlpha OneMinusSrcAlpha " +
			                     "    ZWrite Off Cull Off Fog { Mode Off } " +
			                     "    BindChannels {" +
			                     "     Bind \"vertex\", vertex Bind \"color\", color }" +
			                     "} } }" );
		

		_StartPoint = transform.localPosition;
		_EndPoint = new Vector3 (200.0f, 300.0f, 0.0f);

	}
	
	void OnGUI () {
	}
	
	void DrawLine (Vector3 start, Vector3 end) {

		// Dividing by 640 and 1136 maps the point (640, 1136) to (1, 1), so the end point (200,
		// 300) becomes about (0.3125, 0.264).
		GL.Vertex3 (start.x/640.0f, start.y/1136.0f, 0); 
		GL.Vertex3 (end.x/640.0f, end.y/1136.0f, 0);
	}
}
