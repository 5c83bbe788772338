/*
 * Runs the bottom navigation bar. Each tab replaces whatever panel sits under m_PrefabParent with
 * a new prefab and records the open panel in m_DownBarSelectIndex, which RefreshUI turns into the
 * highlighted tab. BackToMap steps back one level, from sub-panels to the strength panel or from
 * selection panels to their parent, and leaves for another scene when nothing is open. While the
 * gun buff panel has unsaved changes, CheckGunBuffUnSaveExit can hold a tab switch behind a
 * message box.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class DownBarController : MonoBehaviour
{
	public delegate void ExitCallback();

	public GameObject m_PrefabParent;

	public GameObject m_TrainStonePrefab;
	public GameObject m_GunBuffPrefab;
	public GameObject m_GunUIPrefab;
	public GameObject m_GunFormationPrefab;
	public GameObject m_StrengthUIPrefab;
	public GameObject m_ShopPrefab;

	public GameObject[] m_Selecteds;

	public GameObject m_BackIcon;
	public GameObject m_TrainNew;

	private void OnEnable()
	{
		// Each handler added here is removed in OnDisable, so re-enabling the bar does not stack
		// handlers.
		Singleton<DelegetManager>.Instance.CloseSelectGun += BackToMap;
		Singleton<DelegetManager>.Instance.OpenGunFormation += OpenGunFormationUI;
		Singleton<DelegetManager>.Instance.OpenGunBuff += OpenGunBuffUI;
		Singleton<DelegetManager>.Instance.RefreshTrainNew += CheckTrain;
		Singleton<DelegetManager>.Instance.OpenShop += OpenShop;

		RefreshUI();
	}

	private void OnDisable()
	{
		Singleton<DelegetManager>.Instance.CloseSelectGun -= BackToMap;
		Singleton<DelegetManager>.Instance.RefreshTrainNew -= CheckTrain;
		Singleton<DelegetManager>.Instance.OpenGunFormation -= OpenGunFormationUI;
		Singleton<DelegetManager>.Instance.OpenGunBuff -= OpenGunBuffUI;
		Singleton<DelegetManager>.Instance.OpenShop -= OpenShop;
	}

	private void RefreshUI()
	{
		var tIndex = (int)Singleton<GlobalVariableManager>.Instance.m_DownBarSelectIndex;

		if (tIndex > 0)
		{
			// The tab number is the select value shifted right by 8 bits, counting from 1. For
			// example, a value of 0x0201 gives 2 and highlights m_Selecteds[1]; a result of 0
			// leaves every highlight off.
			var tTypesIndex = tIndex >> 8;
			for (var i = 0; i < m_Selecteds.Length; ++i)
			{
				m_Selecteds[i].SetActive(i == (tTypesIndex -1));
			}
		}
		else
		{
			for (var i = 0; i < m_Selecteds.Length; ++i)
			{
				m_Selecteds[i].SetActive(false);
			}
		}
    }

	public void BackToMap()
	{
        if (Singleton<GlobalVariableManager>.Instance.m_DownBarSelectIndex == UITypes.UIT_None)
        {
            // With nothing open, the bar leaves: it exits the battle, stores 2 in m_nextScene and
            // loads build index 4 asynchronously.
            DelegetManager.DoExitBattle(true);
            Singleton<GlobalVariableManager>.Instance.m_nextScene = 2;
            SceneManager.LoadSceneAsync(4);
        }
        else
        {
            // The gun buff and train stone panels both go back to the strength panel.
            if (Singleton<GlobalVariableManager>.Instance.m_DownBarSelectIndex == UITypes.UIT_GunBuff)
            {
                OpenStrengthUI();
            }
            else if(Singleton<GlobalVariableManager>.Instance.m_DownBarSelectIndex == UITypes.UIT_TrainStone)
            {
                OpenStrengthUI();
            }
            else if (Singleton<GlobalVariableManager>.Instance.m_DownBarSelectIndex == UITypes.UIT_GunBuffSelect)
            {
                OpenGunBuffUI();
            }
            else if (Singleton<GlobalVariableManager>.Instance.m_DownBarSelectIndex == UITypes.UIT_TrainStoneSelect)
            {
                OpenTrainStoneUI();
            }
            else
            {
                Singleton<GlobalVariableManager>.Instance.m_DownBarSelectIndex = UITypes.UIT_None;
                CloseObj();
            }

            // The train stone and gun buff open helpers do not refresh highlights, so it is done
            // here for every branch.
            RefreshUI();
        }
    }

	public void OpenGunUI()
	{
		if (Singleton<GlobalVariableManager>.Instance.m_DownBarSelectIndex != UITypes.UIT_Gun)
		{
            // A true return means nothing is unsaved and the switch runs now. False means the
            // message box holds the switch and runs the same code from its callback.
            if (CheckGunBuffUnSaveExit(delegate ()
			{
				Singleton<GlobalVariableManager>.Instance.m_DownBarSelectIndex = UITypes.UIT_Gun;
				RefreshUI();
				CloseObj();
				
				Utils.CreatePrefab(m_GunUIPrefab, m_PrefabParent.transform);
			}))
			{
				Singleton<GlobalVariableManager>.Instance.m_DownBarSelectIndex = UITypes.UIT_Gun;
				RefreshUI();
				CloseObj();

				Utils.CreatePrefab(m_GunUIPrefab, m_PrefabParent.transform);
			}
		}
    }

	public void OpenGunFormationUI()
	{
		if (Singleton<GlobalVariableManager>.Instance.m_DownBarSelectIndex != UITypes.UIT_GunFormation)
		{
			if (CheckGunBuffUnSaveExit(delegate ()
			{
				Singleton<GlobalVariableManager>.Instance.m_DownBarSelectIndex = UITypes.UIT_GunFormation;
				RefreshUI();
				CloseObj();

				Utils.CreatePrefab(m_GunFormationPrefab, m_PrefabParent.transform);
			}))
			{
				Singleton<GlobalVariableManager>.Instance.m_DownBarSelectIndex = UITypes.UIT_GunFormation;
				RefreshUI();
				CloseObj();

				Utils.CreatePrefab(m_GunFormationPrefab, m_PrefabParent.transform);
			}
		}
	}

	public void OpenStrengthUI()
	{
		if (Singleton<GlobalVariableManager>.Instance.m_DownBarSelectIndex != UITypes.UIT_Strength)
		{
			if (CheckGunBuffUnSaveExit(delegate ()
			{
				Singleton<GlobalVariableManager>.Instance.m_DownBarSelectIndex = UITypes.UIT_Strength;
				RefreshUI();
				CloseObj();

				Utils.CreatePrefab(m_StrengthUIPrefab, m_PrefabParent.transform);
			}))
			{
				Singleton<GlobalVariableManager>.Instance.m_DownBarSelectIndex = UITypes.UIT_Strength;
				RefreshUI();
				CloseObj();

				Utils.CreatePrefab(m_StrengthUIPrefab, m_PrefabParent.transform);
			}
		}
	}

	private void OpenTrainStoneUI()
	{
		CloseObj();
		Singleton<GlobalVariableManager>.Instance.m_DownBarSelectIndex = UITypes.UIT_TrainStone;
		Utils.CreatePrefab(m_TrainStonePrefab, m_PrefabParent.transform);
	}

	private void OpenGunBuffUI()
	{
		CloseObj();
		Singleton<GlobalVariableManager>.Instance.m_DownBarSelectIndex = UITypes.UIT_GunBuff;
		Utils.CreatePrefab(m_GunBuffPrefab, m_PrefabParent.transform);
	}

	public void OpenShopUI()
	{
		if (Singleton<GlobalVariableManager>.Instance.m_DownBarSelectIndex != UITypes.UIT_Shop)
		{
			if (CheckGunBuffUnSaveExit(delegate ()
			{
				OpenShop(ShopTypes.ST_GunShop);
			}))
			{
				OpenShop(ShopTypes.ST_GunShop);
			}
		}
	}

	private void OpenShop(ShopTypes type)
	{
		// The shop type is stored globally before the prefab is created. This method is also
		// reached through the OpenShop event with other shop types.
		Singleton<GlobalVariableManager>.Instance.m_ShopType = type;
		Singleton<GlobalVariableManager>.Instance.m_DownBarSelectIndex = UITypes.UIT_Shop;
		RefreshUI();
		CloseObj();

		Utils.CreatePrefab(m_ShopPrefab, m_PrefabParent.transform);
	}

	private void CloseObj()
	{
		// Object.Destroy is deferred to the end of the frame, so the child count and indices stay
		// valid while this loop runs.
		var count = m_PrefabParent.transform.childCount;
		var i = 0;
		for (; i < count; ++i)
		{
			var child = m_PrefabParent.transform.GetChild(i).gameObject;
			if (child != null)
			{
				Destroy(child);
			}
		}
	}

	private void CheckTrain(bool flag)
	{
		m_TrainNew.SetActive(flag);
	}

	/// <summary>
	/// 未保存到自动退出数据信息
	/// </summary>
	private bool CheckGunBuffUnSaveExit(ExitCallback ecb)
	{
		// Only the gun buff panel is checked. The method returns false after showing a message box
		// when that controller reports unsaved changes, and true in every other case.
		if (Singleton<GlobalVariableManager>.Instance.m_DownBarSelectIndex == UITypes.UIT_GunBuff)
		{
			var gbc = FindObjectOfType<GunBuffController>();
			if (gbc != null && gbc.UnSaveExit())
			{
				// One callback continues with ecb without saving. The other calls SaveBuff, and
				// the pending switch does not run.
				MessageBox.Show(DataManager.GetDocText(14), delegate ()
				{
					if (ecb != null)
					{
						ecb();
					}
				}, delegate ()
				{
					gbc.SaveBuff();
				});

				return false;
			}
		}

		return true;
	}
}
