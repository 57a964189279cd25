/*
 * Shows a modal listing a prize's items under a title and keeps the wallet display paused until
 * the player closes it. Create loads the prefab from Resources and parents it to the given object,
 * or to the game canvas. Setup clones one item row per prize item. A click resumes the wallet,
 * refreshes user data, hides the view and destroys it. The onClose callback runs from
 * OnHideComplete.
 */
using System;
using UnityEngine.UI;
using UnityEngine;

public class PrizeView : WindowUI
{
	public Text titleText;
	public PrizeViewItem itemTemplate;
	public GameObject content;

	WalletUI m_wallet;
	Action m_onClose;

	static string prefabPath = "Prefabs/UI/PrizeView";

	public static PrizeView Create(Prize prize, WalletUI wallet, Action onClose = null, GameObject parent = null, string title = "FANTASTIC!")
	{
		if (parent == null)
		{
			parent = Stax.Get().m_GameCanvas.gameObject;
		}

		PrizeView view = GameObject.Instantiate(Resources.Load<PrizeView>(prefabPath),parent.transform);
		view.Setup(prize, wallet, title, onClose);

		return view;
	}

	public void Setup(Prize prize, WalletUI wallet, string title, Action onClose)
	{
		m_onClose = onClose;

		titleText.text = title;

		m_wallet = wallet;

		// The template only serves as a source for clones, so it stays hidden.
		itemTemplate.gameObject.SetActive(false);

		foreach(var prizeItem in prize.Items)
		{
			PrizeViewItem item = GameObject.Instantiate(itemTemplate, content.transform, false);
			item.Setup(prizeItem);
			item.gameObject.SetActive(true);
		}

		// Paused here and resumed only in OnClick, so a view that is never clicked leaves the
		// wallet paused.
		m_wallet.Pause(true);
	}

	public void OnClick()
	{
		m_wallet.Pause(false);
		m_wallet.UpdateUserData();

		Hide(() => 
		{
			Destroy(gameObject);
		});	
	}	

	public override void OnHideComplete ()
	{
		base.OnHideComplete ();
		if (m_onClose != null)
			m_onClose();
	}
}
