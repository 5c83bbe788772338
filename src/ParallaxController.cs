/*
 * Scrolls background layers sideways in an endless loop. ParallaxController calls InitData on each
 * ParallaxObj once in Start, then calls Move on each every frame. InitData sets a layer's speed by
 * its type and works out a reset position just past the 320-unit edge the layer enters from. Move
 * sends the layer back to that position once it has fully crossed the opposite edge.
 */
using UnityEngine;

[System.Serializable]
public class ParallaxObj
{
    public Transform m_Obj;

    public ParallaxTypes m_type;

    public float m_Speed;

    /// <summary>
    /// A positive value moves the layer left and a negative value moves it right, because Move
    /// multiplies Vector3.left by this value.
    /// </summary>
    public float m_Direction = 1;

    private float _ObjWidth;

    private Vector3 _OldPos = Vector3.zero;

    public void InitData()
    {
        var rect = m_Obj as RectTransform;
        _ObjWidth = rect.sizeDelta.x;
        _OldPos = m_Obj.localPosition;
        if (m_type == ParallaxTypes.PT_FarLayer)
        {
            // For these three types, any speed set in the inspector is overwritten here.
            m_Speed = 0.06f;
        }
        else if (m_type == ParallaxTypes.PT_MiddleLayer)
        {
            m_Speed = 0.08f;
        }
        else if (m_type == ParallaxTypes.PT_NearLayer)
        {
            m_Speed = 0.07f;
        }

        if (m_Direction > 0)
        {
            // Example: with a width of 200, the reset x is 520, so a leftward layer restarts fully
            // beyond the right edge at 320.
            _OldPos.x = 320f + _ObjWidth;
        }
        else
        {
            _OldPos.x = -320f - _ObjWidth;
        }
    }

    public void Move()
    {
        // Translate works in the object's own space by default, and the step scales with frame
        // time.
        m_Obj.Translate(Vector3.left * m_Speed * m_Direction * Time.deltaTime);
        if (m_Direction > 0)
        {
            // With a width of 200, a leftward layer wraps once its x drops below -520.
            if (m_Obj.localPosition.x + _ObjWidth < -320f)
            {
                m_Obj.localPosition = _OldPos;
            }
        }
        else
        {
            if (m_Obj.localPosition.x - _ObjWidth > 320f)
            {
                m_Obj.localPosition = _OldPos;
            }
        }
    }
}

public class ParallaxController : MonoBehaviour
{
    public ParallaxObj[] m_ParallaxArray;

    void Start()
    {
        for (int i = 0; i < m_ParallaxArray.Length; i++)
        {
            var obj = m_ParallaxArray[i];
            obj.InitData();
        }
    }

    void Update()
    {
        for (int i = 0; i < m_ParallaxArray.Length; i++)
        {
            var obj = m_ParallaxArray[i];
            obj.Move();
        }
    }
}
