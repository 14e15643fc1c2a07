/*
 * Holds the current event settings, an experience multiplier and per-item shop discounts, and
 * replaces both from one event JSON.
 */
using System.Collections.Generic;
using UnityEngine;

public class SaleOffValue {
	public float x1SaleOff;
	public float x10SaleOff;

	public SaleOffValue(float x1, float x10) {
		// Turns a price factor into a percent off. A factor of 0.8 gives (1 - 0.8) * 100 = 20.
		x1SaleOff = (1.0f - x1) * 100.0f;
		x10SaleOff = (1.0f - x10) * 100.0f;
	}
}

public class ModelEvent {
	public static int EventMultipleExp = 1;
	public static Dictionary<string, SaleOffValue> EventShop = new Dictionary<string, SaleOffValue>();

	public static void PopulateEvent(JSONObject eventJSON) {
		// When the event object is missing, the method returns early and the previous settings
		// remain.
		if (!eventJSON) {
			return;
		}
		EventShop.Clear();

		// Set game multiple exp
		if (eventJSON["event_exp"]) {
			EventMultipleExp = (int)eventJSON["event_exp"].f;		
		}
		else {
			EventMultipleExp = 1;
		}

		foreach (JSONObject eventItem in eventJSON["event_shop"].list) {
			// Add throws if two shop entries share an id.
			EventShop.Add(eventItem["id"].str, new SaleOffValue(eventItem["x1_factor"].f, eventItem["x10_factor"].f));
		}
	}
}
