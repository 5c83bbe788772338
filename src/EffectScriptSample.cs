using UnityEngine;


/// <summary>
/// Every Unity message here has an empty body, so behaviour comes only from NcEffectBehaviour.
/// </summary>
public class EffectScriptSample : NcEffectBehaviour
{
    // Use this for initialization
    void Awake(){
    }
    
    // Use this for initialization
    void Start () {
    }
	
    // Update is called once per frame
    void Update () {
	}


    void FixedUpdate()
    {}


    public  void LateUpdate()
    {
    }

    void OnDrawGizmos(){
    }

}
