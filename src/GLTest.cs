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

		// GL.LINES pairs vertices, so each of the n points is sent with the next one and the n
		// segments close the outline.
		for (int i = 0; i < n; i++) {
			float x = 100 + m_Radius * Mathf.Cos (Mathf.PI*2 /n * i);
			float y = 100 + m_Radius * Mathf.Sin (Mathf.PI*2 /n * i);
			// LoadOrtho maps 0..1 to the screen, so pixel coordinates are divided by the screen
			// size; the centre sits at pixel (100, 100).
			GL.Vertex3 (x/Screen.width, y/Screen.height, 0);
			x = 100 + m_Radius * Mathf.Cos (Mathf.PI*2 /n * (i + 1));
			y = 100 + m_Radius * Mathf.Sin (Mathf.PI*2 /n * (i + 1));
			GL.Vertex3 (x/Screen.width, y/Screen.height, 0);
		}
		GL.End();  
		GL.PopMatrix();   
	}  
}
