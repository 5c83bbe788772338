/*
 * Effect component that links a separately placed GameObject to its host. Runtime speed changes
 * and recursive activation of the host are passed on to the linked object through NsEffectManager.
 */
using UnityEngine;

public class NcDetachObject : NcEffectBehaviour
{
    public GameObject m_LinkGameObject;

    public static NcDetachObject Create(GameObject parentObj, GameObject linkObject)
    {
        NcDetachObject ncDeatchObject = parentObj.AddComponent<NcDetachObject>();
        ncDeatchObject.m_LinkGameObject = linkObject;
        
        return ncDeatchObject;
    }
    
    public override void OnUpdateEffectSpeed(float fSpeedRate, bool bRuntime)
    {
        if (bRuntime) NsEffectManager.AdjustSpeedRuntime(m_LinkGameObject, fSpeedRate);
    }
    
    public override void OnSetActiveRecursively(bool bActive)
    {
        if(m_LinkGameObject != null){
            NsEffectManager.SetActiveRecursively(m_LinkGameObject, bActive);
        }
    }
}
