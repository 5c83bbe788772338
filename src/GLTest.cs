using UnityEngine;

public class GLTest : MonoBehaviour {
	public Material mat;
	public float m_Radius = 10;
	public float m_Theta = 0.1f;
	public int n = 100;  
	void OnPostRender()  
	{  
		mat.SetPass(0);  
		GL.PushMatrix();  
		GL.LoadOrtho();  
		GL.Begin(GL.LINES);  
		GL.Color(Color.blue); 

		// GL.LINES pairs vertices, so n points give n/2 separate chords, not a closed outline; an
		// odd n leaves the last point unpaired.
		for (int i = 0; i < n; i++) {
			float x = 100 + m_Radius * Mathf.Cos (Mathf.PI*2 /n * i);
			float y = 100 + m_Radius * Mathf.Sin (Mathf.PI*2 /n * i);
			// LoadOrtho maps 0..1 to the screen, so pixel coordinates are divided by the screen
			// size; the centre sits at pixel (100, 100).
			GL.Vertex3 (x/Screen.width, y/Screen.height, 0);
		}
		GL.End();  
		GL.PopMatrix();   
	}  
}
