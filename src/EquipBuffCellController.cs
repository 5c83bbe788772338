/*
 * Shows one buff row. A positive buff ID paints the icon in the buff's color and writes its
 * description and quality in that color. An ID of 0 or below shows the placeholder doc text 17.
 * The two public setters differ only in whether the background object is shown.
 */
using UnityEngine;
using UnityEngine.UI;

public class EquipBuffCellController : MonoBehaviour
{
		public Text m_NoBuff;
		public Image m_BuffIcon;
		public Text m_Content;
		public GameObject m_Bg;

		//发动装备技能时，相同Buff设置，显示2遍的情况
		private void SetData (string name, int buffID)
		{
				if (buffID > 0) {
				
						Buffer buffer = new Buffer (buffID);
						m_BuffIcon.color = Utils.ToRGBColor (buffer.GetBuffColor ());
						m_Content.text = string.Format ("<color=#{0}>{1} ({2})</color>", buffer.GetBuffColor (), buffer.GetBuffDescript (), buffer.GetBufferQualityDescript ());
						m_NoBuff.text = string.Empty;
				} else {
						m_BuffIcon.color = Color.white;
						m_Content.text = string.Empty;
						m_NoBuff.text = DataManager.GetDocText (17);
				}
		}

		public void SetDataNoBg (string name, int buffID)
		{
				SetData (name, buffID);
				m_Bg.SetActive (false);
		}

		public void SetDataHasBg (string name, int buffID)
		{
				SetData (name, buffID);
				m_Bg.SetActive (true);
		}
}
