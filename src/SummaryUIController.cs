/*
 * The post-battle summary window. Like StrengthUIController, it adds to m_StopWorking while it
 * exists and restores swiping and particles only when the count returns to zero. On enable it
 * lists the boss drops, picks an unlock tip from the furthest passed wave, and animates its parts
 * in. When the animation ends it shows the recommended gun and hides Next if the last passed wave
 * ends its map. NextWave ends the summary, and OpenMap leaves the battle for scene 2.
 */
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class SummaryUIController : MonoBehaviour
{
    public GameObject m_Title;
    public GameObject m_AwardTitle;
    public Text m_PassNormalWave;
    public Text m_OpenTips;
    public GameObject m_AwardParent;
    public GameObject m_AwardPrefab;

    public Sprite[] m_Sp;

    public GameObject m_Recommend;
    public Image m_GunIcon;
    public Text m_GunName;
    public ButtonController m_NextBtn;
    public ButtonController m_MapBtn;

    private void Awake()
    {
        Singleton<GlobalVariableManager>.Instance.m_StopWorking++;
        Singleton<GlobalVariableManager>.Instance.m_CanSwipeGrid = false;
        DelegetManager.DoShowParticle(false);
    }

    private void OnDestroy()
    {
        Singleton<GlobalVariableManager>.Instance.m_StopWorking--;
        if (Singleton<GlobalVariableManager>.Instance.m_StopWorking <= 0)
        {
            DelegetManager.DoShowParticle(true);
            Singleton<GlobalVariableManager>.Instance.m_CanSwipeGrid = true;
        }
    }

    private void OnEnable()
    {
        // The recommendation stays hidden until the entry animation completes.
        m_Recommend.SetActive(false);

        Dictionary<int, int> bossDrop = Singleton<GlobalVariableManager>.Instance.m_BossDrop;
        // One award cell is created for each m_BossDrop entry, and its key and value are passed to
        // SetData.
        foreach (var node in bossDrop)
        {
            GameObject go = Utils.CreatePrefab(m_AwardPrefab, m_AwardParent.transform);
            BossAwardItemController controller = go.GetComponent<BossAwardItemController>();
            controller.SetData(node.Key, node.Value);
        }

        int waveID = Singleton<PlayerManager>.Instance.PassMaxWaveID;
        // Only these three wave IDs get an unlock tip. Any other wave clears the text.
        if (waveID == 100310)
        {
            m_OpenTips.text = DataManager.GetDocText(83);
        }
        else if (waveID == 100210)
        {
            m_OpenTips.text = DataManager.GetDocText(84);
        }
        else if (waveID == 100110)
        {
            m_OpenTips.text = DataManager.GetDocText(85);
        }
        else
        {
            m_OpenTips.text = string.Empty;
        }

        m_PassNormalWave.text = DataManager.WaveDB.GetDataByNameByID<int>(waveID, "WaveIndex").ToString();

        // Insert at time 0 scales the title and wave number together. Each Append then slides the
        // tips, the award title and the awards in turn. That makes about 1.2 s in total, 0.3 + 3 ×
        // 0.3, before OnComplete runs.
        Sequence sq = DOTween.Sequence();
        sq.Insert(0, m_Title.transform.DOScale(1, 0.3f));
        sq.Insert(0, m_PassNormalWave.transform.DOScale(1, 0.3f));
        sq.Append(m_OpenTips.transform.DOLocalMoveX(0, 0.3f).SetEase(Ease.Linear));
        sq.Append(m_AwardTitle.transform.DOLocalMoveX(0, 0.3f).SetEase(Ease.Linear));
        sq.Append(m_AwardParent.transform.DOLocalMoveX(0, 0.3f).SetEase(Ease.Linear));
        sq.OnComplete(() =>
            {
                ShowRecommendGun();
                m_Recommend.SetActive(true);
            });
    }

    private void ShowRecommendGun()
    {
        int gun = Singleton<ShopManager>.Instance.GetRecommendGunID();
        // A gun ID of 0 means no recommendation, so the name and icon keep their previous
        // contents, although the panel is still shown.
        if (gun != 0)
        {
            m_GunName.text = string.Format(DataManager.GetDocText(181),
                DataManager.ItemDB.GetDataByNameByID<string>(gun, "ItemName"));

            string unlockIconName = DataManager.ItemDB.GetDataByNameByID<string>(gun, "ItemFullIcon");

            for (int i = 0; i < m_Sp.Length; i++)
            {
                Sprite sp = m_Sp[i];
                if (sp.name == unlockIconName &&
                    m_GunIcon.sprite.name != unlockIconName)
                {
                    m_GunIcon.sprite = sp;
                    break;
                }
            }
        }
        int mapID = DataManager.WaveDB.GetDataByNameByID<int>(Singleton<PlayerManager>.Instance.LastPassWaveID, "MapID");
        int endWaveID = DataManager.MapDB.GetDataByNameByID<int>(mapID, "EndWaveID");
        // After the map's last wave there is no next wave, so Next is hidden and the Map button is
        // centred horizontally with its height kept.
        if (endWaveID == Singleton<PlayerManager>.Instance.LastPassWaveID)
        {
            m_NextBtn.gameObject.SetActive(false);
            m_MapBtn.transform.localPosition = new Vector3(0, m_MapBtn.transform.localPosition.y, 0);
        }
    }

    public void NextWave()
    {
        DelegetManager.DoSummaryEnd();
        Destroy(this.gameObject);
    }

    public void OpenMap()
    {
        Singleton<GlobalVariableManager>.Instance.m_DownBarSelectIndex = UITypes.UIT_None;
        DelegetManager.DoExitBattle(false);
        // Loads the scene at build index 2 after signalling that the battle is being exited.
        SceneManager.LoadScene(2);
    }
}
