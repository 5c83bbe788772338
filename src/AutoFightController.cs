/*
 * Shows an offline reward for time spent away. When the saved exit time is more than 180 seconds
 * old, it plays an intro animation, then a looping idle. `ObtainGold` plays a closing animation
 * whose completion computes gold from the offline seconds and the wave's rate, capped at one day.
 * The object destroys itself when there is no reward and after the reward dialog opens.
 */
using UnityEngine;
using System;
using Spine;

public class AutoFightController : MonoBehaviour 
{
    public SkeletonAnimation m_Anim; 

	void Awake ()
    {
        m_Anim.gameObject.SetActive(false);
	}

    void OnDestroy()
    {
        // Clears the shared material's texture and unloads it, which is why `Start` reloads the
        // texture when it finds none.
        m_Anim.enabled = false;
        Texture tex = m_Anim.skeletonDataAsset.atlasAssets[0].materials[0].mainTexture;
        m_Anim.skeletonDataAsset.atlasAssets[0].materials[0].mainTexture = null;
        Resources.UnloadAsset(tex);
    }

    private int _OfflineSeconds = 0;

    void Start()
    {       
        string time = Singleton<PlayerManager>.Instance.ExitTime;
        if (!string.IsNullOrEmpty(time))
        {
            // The exit time is parsed from the `yyyyMMddHHmmss` format and compared with local
            // `DateTime.Now`.
            DateTime prev = DateTime.ParseExact(time, "yyyyMMddHHmmss", null);
            TimeSpan ts = DateTime.Now.Subtract(prev);
            _OfflineSeconds = Convert.ToInt32(ts.TotalSeconds);
            if (_OfflineSeconds > 180)
            {
                if (m_Anim.skeletonDataAsset.atlasAssets[0].materials[0].mainTexture == null)
                {
                    m_Anim.skeletonDataAsset.atlasAssets[0].materials[0].mainTexture
                        = Resources.Load("Animations/OffLineAward/lingjiang") as Texture;
                }
                m_Anim.gameObject.SetActive(true);
                TrackEntry entry = m_Anim.state.SetAnimation(0, "lingjiang1", false);
                entry.Complete += AnimationComplete;
            }
            else
            {
                Destroy(gameObject);
            }
           
        }
        else
        {
            Destroy(gameObject);
        }
    }

    private void AnimationComplete(Spine.AnimationState state, int trackIndex, int loop)
    {
        // The intro completing switches to the looping idle. Any other completion, in practice the
        // closing animation, finishes the reward.
        if (m_Anim.AnimationName == "lingjiang1")
        {
            m_Anim.state.SetAnimation(0, "lingjiang2", true);
        }
        else
        {
            AutoFightDone();
        }
    }

    private bool _Playing = false;
    public void ObtainGold()
    {
        // Guards against repeated taps restarting the closing animation.
        if (!_Playing)
        {
            TrackEntry entry = m_Anim.state.SetAnimation(0, "lingjiang3", false);
            entry.Complete += AnimationComplete;
            _Playing = true;
        }
    }

    private void AutoFightDone()
    {
        // Caps the offline time at one day, which is 86400 seconds.
        if (_OfflineSeconds > 86400)
        { 
            _OfflineSeconds = 24 * 3600;
        }
        int waveID = Singleton<PlayerManager>.Instance.PassMaxWaveID;
        if (waveID == 0) { waveID = 100101; }
        int perSec = DataManager.WaveDB.GetDataByNameByID<int>(waveID, "GoldStacks");
        // Gold is seconds times the per-second rate, for example 3600 × 5 = 18000, in long so a
        // large rate times 86400 does not overflow.
        long curGold = (long)_OfflineSeconds * perSec;
        string content = string.Format(DataManager.GetDocText(5), Utils.FormatGold(curGold.ToString()));

        // Gold and the new exit time are applied only when the dialog is confirmed, and the
        // captured `curGold` keeps its value after this object is destroyed.
        MessageBox.ShowSingle(DataManager.GetDocText(6), content, string.Empty, 
            () => {
                Singleton<PlayerManager>.Instance.AddGold(curGold);
                Singleton<PlayerManager>.Instance.AddExitTime();
            });
        Destroy(gameObject);
    }
}
