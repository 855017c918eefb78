/*
 * Exposes its back button to other code through a read-only property.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Battle_Royale
{
	public class UIMenuBack : BaseUI
	{
		[SerializeField] private ButtonAdvanced btnBack;

		public ButtonAdvanced BtnBack => btnBack;

		void Awake()
		{

		}
	}
}
