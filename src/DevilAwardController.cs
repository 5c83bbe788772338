/*
 * Animates a catchable devil across the screen and pays out a random reward when it is caught.
 * Start plays the idle animation and moves the icon along a fixed 18-point path for 20 seconds,
 * destroying the object if the path finishes. CatchDevil stops that path, switches the animation
 * and counts the catch for achievements and for today's tasks. RandomAward then picks a drop from
 * DevilDrop, and DevilDeath flies the icon upward and destroys it.
 */
using DG.Tweening;
using UnityEngine;

public class DevilAwardController : MonoBehaviour
{
	public Transform m_Icon;
	public SkeletonAnimation m_Devil;

    private DG.Tweening.Tweener _PathTween;

    // Use this for initialization
    void Start()
    {
		m_Icon.localPosition = new Vector3(350, 600, 0);
		m_Devil.state.SetAnimation(0, "xiuxian", true);
            
        var tPath = new Vector3[18];
        tPath[0] = new Vector3(320, 568, 0);
        tPath[1] = new Vector3(157, 404, 0);
        tPath[2] = new Vector3(0, 338, 0);
        tPath[3] = new Vector3(-263, 344, 0);
        tPath[4] = new Vector3(-250, 444, 0);
        tPath[5] = new Vector3(-100, 500, 0);
        tPath[6] = new Vector3(157, 404, 0);
        tPath[7] = new Vector3(210, 300, 0);
        tPath[8] = new Vector3(172, 226, 0);
        tPath[9] = new Vector3(60, 180, 0);
        tPath[10] = new Vector3(-200, 93, 0);
        tPath[11] = new Vector3(-45, 36, 0);
        tPath[12] = new Vector3(87, 103, 0);
        tPath[13] = new Vector3(60, 180, 0);
        tPath[14] = new Vector3(-28, 245, 0);
        tPath[15] = new Vector3(-161, 288, 0);
        tPath[16] = new Vector3(-266, 390, 0);
        tPath[17] = new Vector3(-320, 568, 0);

        // The path is linear over 20 s with PathMode.Ignore; 10 is the path resolution and white
        // is the gizmo colour.
        _PathTween = m_Icon.DOLocalPath(tPath, 20, DG.Tweening.PathType.Linear, DG.Tweening.PathMode.Ignore, 10, Color.white);
        _PathTween.SetEase(DG.Tweening.Ease.Linear);
        _PathTween.OnComplete(() =>
            {
                Destroy(gameObject);
            });
    }

    public void CatchDevil()
    {
        // Killing the path tween skips its OnComplete, so after a catch only DevilDeath destroys
        // the object.
        DG.Tweening.TweenExtensions.Kill(_PathTween);
        m_Devil.state.SetAnimation(0, "dianji", true);
        Singleton<PlayerManager>.Instance.AddCondition(AchieveCompleteTypes.AT_ClickDevilCount);
        Singleton<PlayerManager>.Instance.AddTodayCondation(AchieveCompleteTypes.AT_ClickDevilCount);
        RandomAward();
    }

    void RandomAward()
    {
        // The roll runs from 1 to 9999. Rows are walked in order, subtracting each DropRate, as if
        // picking from stacked ranges. For example, with rates 5000 then 3000 and a roll of 6200,
        // 6200 > 5000 leaves 1200, which falls in the second row.
        var tRandom = Random.Range(1, 10000);
        var count = DataManager.DevilDrop.GetDataCount();
        var tID = 0;

        for (int i = 0; i < count; ++i)
        {
            var tDropRate = DataManager.DevilDrop.GetDataByNameByRow<int>(i, "DropRate");
            if (tRandom <= tDropRate)
            {
                tID = DataManager.DevilDrop.GetDataByNameByRow<int>(i, "ID");
                break;
            }

            tRandom -= tDropRate;
        }

        // If the rates run out before the roll is used up, tID stays 0 and no reward is given, but
        // the devil still leaves.
        if (tID > 0)
        {
            var tAwardType = (DevilAwardTypes) DataManager.DevilDrop.GetDataByNameByID<int>(tID, "AwardType");

            switch (tAwardType)
            {
                case DevilAwardTypes.DAT_Gold:
                    DelegetManager.DoDevilGold(tID);
                    break;
                case DevilAwardTypes.DAT_Skill:
                    DelegetManager.DoDevilAward(tID);
                    break;
                case DevilAwardTypes.DAT_Diamond:
                    Singleton<PlayerManager>.Instance.AddDiamond(3);
                    break;
            }
        }

        DevilDeath();
    }

    void DevilDeath()
    {
        var tw = m_Icon.DOLocalMoveY(800, 1, false);
        tw.OnComplete(() =>
            {
                Destroy(gameObject);
            });
    }
}
