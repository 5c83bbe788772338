/*
 * Drives a gun's Spine skeleton. The idle animation loops on track 0, and each shot is queued on
 * track 1, which plays over it. Spine events and completions are forwarded through DelegetManager
 * with the stored gun ID. GetFirePos returns the position of bone GJ, and ChangeToGunLayer moves
 * the gun to the gun sorting layer.
 */
using UnityEngine;
using Spine;

public class GunAvatarController : MonoBehaviour
{
    private SkeletonAnimation _GunPipeAnimation;
    /// <summary>
    /// Set by IdleAction or FireAction. Until one of them runs with a positive ID, forwarded events
    /// carry 0.
    /// </summary>
    private int _GunID;

    private void Awake()
    {
        _GunPipeAnimation = gameObject.GetComponent<SkeletonAnimation>();
        _GunPipeAnimation.state.Event += HandlerShootEvent;
        _GunPipeAnimation.state.Complete += HandlerActionComplete;
    }

    private void OnDestroy()
    {
        _GunPipeAnimation.state.Event -= HandlerShootEvent;
        _GunPipeAnimation.state.Complete -= HandlerActionComplete;
        _GunPipeAnimation = null;
    }

    private void HandlerActionComplete(Spine.AnimationState state, int trackIndex, int loop)
    {
        // Only the shot on track 1 completes a fire action; the idle loops on track 0.
        if (trackIndex == 1)
        {
            DelegetManager.DoFireActionComplete(_GunID);
        }
    }

    private void HandlerShootEvent(Spine.AnimationState state, int trackIndex, Spine.Event e)
    {
        DelegetManager.DoGunActionEvent(_GunID, e.Data.name);
    }

    public void PlayAction(string action)
    {
        _GunPipeAnimation.state.SetAnimation(0, action, true);
    }

    public void IdleAction(int gunID)
    {
        if (gunID > 0)
        {
            _GunID = gunID;
            string gunPipeIdle = DataManager.GunPipeDB.GetDataByNameByID<string>(gunID, "IdleAction");
            _GunPipeAnimation.state.SetAnimation(0, gunPipeIdle, true);
        }
    }

    public void FireAction(int gunID)
    {
        if (gunID > 0)
        {
            _GunID = gunID;
            string shootAction = DataManager.GunPipeDB.GetDataByNameByID<string>(gunID, "ShootAction");
            // AddAnimation queues the shot behind any entry already on track 1, so repeated calls
            // play their shots in turn instead of cutting each other off.
            _GunPipeAnimation.state.AddAnimation(1, shootAction, false, 0);
        }
    }

    public Vector3 GetFirePos()
    {
        var skeletonRenderer = _GunPipeAnimation.GetComponent<SkeletonRenderer>();
        var targetBone = skeletonRenderer.skeleton.FindBone("GJ");
        return new Vector3(targetBone.x * 100, targetBone.y * 100, 0);
    }

    public void ChangeToGunLayer()
    {
        transform.position = new Vector3(0, -0.5f,1);

        Renderer render = _GunPipeAnimation.gameObject.GetComponent<Renderer>();
        render.sortingLayerName = "gun";
        render.sortingOrder = 1;
    }
}
