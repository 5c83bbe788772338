/*
 * Fills DataManager with every game data table by loading each text asset from the Resources Datas
 * folder and passing its raw text to the matching Init method. StartDownLoad does all of this
 * synchronously in one call, in the fixed order written, so every table is available once it
 * returns.
 */
using UnityEngine;
using UnityEngine.UI;

public class BundleDownLoad2 : MonoBehaviour
{
		/// <summary>
		/// Each Resources.Load call is synchronous, so all twenty-four tables are read and handed
		/// over within one frame.
		/// </summary>
		public void StartDownLoad ()
		{
				// Paths are relative to a Resources folder and carry no file extension. If an
				// asset is missing, Resources.Load returns null and reading .text throws, so no
				// table listed after it gets initialized.
				TextAsset mapText = Resources.Load<TextAsset> ("Datas/Map");
				// Only the raw text is passed on; this class keeps no reference to the asset.
				Singleton<DataManager>.Instance.InitMap (mapText.text);

				TextAsset monsterText = Resources.Load<TextAsset> ("Datas/Monster");
				Singleton<DataManager>.Instance.InitMonster (monsterText.text);

				TextAsset waveText = Resources.Load<TextAsset> ("Datas/Wave");
				Singleton<DataManager>.Instance.InitWave (waveText.text);

				TextAsset devilDrop = Resources.Load<TextAsset> ("Datas/DevilDrop");
				Singleton<DataManager>.Instance.InitDevilDrop (devilDrop.text);

				TextAsset gunLevel = Resources.Load<TextAsset> ("Datas/GunLevel");
				Singleton<DataManager>.Instance.InitGunLevel (gunLevel.text);

				TextAsset gunPipe = Resources.Load<TextAsset> ("Datas/GunPipe");
				Singleton<DataManager>.Instance.InitGunPipe (gunPipe.text);

				TextAsset energyText = Resources.Load<TextAsset> ("Datas/Energy");
				Singleton<DataManager>.Instance.InitEnergy (energyText.text);

				// Asset names and Init method names differ here (Buff versus InitBuffer), so each
				// pair has to be matched by hand when adding or renaming a table.
				TextAsset bufferText = Resources.Load<TextAsset> ("Datas/Buff");
				Singleton<DataManager>.Instance.InitBuffer (bufferText.text);

				TextAsset skillText = Resources.Load<TextAsset> ("Datas/Skill");
				Singleton<DataManager>.Instance.InitSkill (skillText.text);

				TextAsset dropText = Resources.Load<TextAsset> ("Datas/DropGroup");
				Singleton<DataManager>.Instance.InitDropGroup (dropText.text);

				TextAsset actorText = Resources.Load<TextAsset> ("Datas/Actor");
				Singleton<DataManager>.Instance.InitActor (actorText.text);

				TextAsset monsterSkillText = Resources.Load<TextAsset> ("Datas/MonsterSkill");
				Singleton<DataManager>.Instance.InitMonsterSkill (monsterSkillText.text);

				TextAsset buildText = Resources.Load<TextAsset> ("Datas/Building");
				Singleton<DataManager>.Instance.InitBuilding (buildText.text);

				TextAsset achieveText = Resources.Load<TextAsset> ("Datas/Achievement");
				Singleton<DataManager>.Instance.InitAchievement (achieveText.text);

				TextAsset itemText = Resources.Load<TextAsset> ("Datas/Item");
				Singleton<DataManager>.Instance.InitItem (itemText.text);

				TextAsset shopText = Resources.Load<TextAsset> ("Datas/Shop");
				Singleton<DataManager>.Instance.InitShop (shopText.text);

				TextAsset manualSkillText = Resources.Load<TextAsset> ("Datas/ManualSkill");
				Singleton<DataManager>.Instance.InitManualSkill (manualSkillText.text);

				TextAsset marketText = Resources.Load<TextAsset> ("Datas/Market");
				Singleton<DataManager>.Instance.InitMarket (marketText.text);

				TextAsset trainStoneText = Resources.Load<TextAsset> ("Datas/TrainStone");
				Singleton<DataManager>.Instance.InitTrainStone (trainStoneText.text);

				TextAsset trainRateText = Resources.Load<TextAsset> ("Datas/TrainRate");
				Singleton<DataManager>.Instance.InitTrainRate (trainRateText.text);

				TextAsset dailyTaskText = Resources.Load<TextAsset> ("Datas/DailyTask");
				Singleton<DataManager>.Instance.InitDailyTask (dailyTaskText.text);

				TextAsset giftText = Resources.Load<TextAsset> ("Datas/Gift");
				Singleton<DataManager>.Instance.InitGift (giftText.text);

				TextAsset guideText = Resources.Load<TextAsset> ("Datas/Guide");
				Singleton<DataManager>.Instance.InitGuide (guideText.text);

				// Doc is the last table; a new table added below it is loaded after all the
				// others.
				TextAsset docText = Resources.Load<TextAsset> ("Datas/Doc");
				Singleton<DataManager>.Instance.InitDoc (docText.text);
		}
}
