/*
 * Extends the action set view with a cost: the cost icon shows only for a positive cost, and a
 * bold localized extra-payment label is set when actions exist and the cost is positive.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

public class ExtraActionsSetView : ActionsSetView {
	
	[SerializeField]
	protected CardCostIcon costIcon;

	[SerializeField]
	protected Text extraPaymentLabel;

	public void Setup(List<ActionInfo> actionsSet, int cost, bool unaffordable) {
		Setup (actionsSet, unaffordable);
		if (costIcon != null) {
			costIcon.gameObject.SetActive (cost > 0);
			costIcon.Setup (cost, unaffordable);
		}

		if (actionsViews.Count > 0 && cost > 0 && extraPaymentLabel != null) {
			extraPaymentLabel.text = "<b>" + Localization.Get("AdditionalPayment") + "</b>";
		}
	}
}
