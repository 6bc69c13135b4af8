/*
 * Lays out the craft recipes in a four-column grid of 90-unit cells whenever layoutCraftRecipes is
 * posted, keeping the selected recipe across relayouts by its result_identity. A click on a known
 * recipe selects it and posts craftRecipeClicked, and unselectCraftRecipe clears the selection.
 */
using UnityEngine;
using System.Collections.Generic;

public class UI_PC_Recipes : MonoBehaviour {
	const float ITEM_SIZE = 90f;
	const int COLUMNS = 4;
	const float HEIGHT = 248f;

	public DbObject selectedRecipe;

	Object recipePrefab;
	List<UI_PC_Recipe> recipes = new List<UI_PC_Recipe>();

	void Awake() {
		NotificationCenter.getI.addCallback("layoutCraftRecipes", layoutRecipes);
		NotificationCenter.getI.addCallback("unselectCraftRecipe", unselectRecipe);
	}

	void layoutRecipes(object sender_in) {
		if (recipePrefab == null) {
			recipePrefab = Resources.Load("UI/ui_pc_recipe");
		}
		clear();
		Transform content = transform.FindChild("ScrollableArea").FindChild("Content");
		foreach (DbObject data in Character.getInstance().model.getRecipes()) {
			bool isUnknown = data.getDataValue("is_known") != "True";
			if (isUnknown && data.getDataValue("category") == "upgrades") {
				// Unknown upgrades are not listed at all; other unknown recipes are shown but
				// cannot be selected.
				continue;
			}
			GameObject go = Instantiate(recipePrefab) as GameObject;
			go.transform.parent = content;
			UI_PC_Recipe recipe = go.GetComponent<UI_PC_Recipe>();
			// A true result from configurate drops this recipe.
			if (recipe.configurate(data, isUnknown)) {
				Destroy(go);
				continue;
			}
			// The cell index is the count placed so far: the sixth recipe, index 5, goes to column
			// 1, row 1, at (90, -90).
			go.transform.localPosition = new Vector3(ITEM_SIZE * (recipes.Count % COLUMNS), -ITEM_SIZE * (recipes.Count / COLUMNS));
			recipe.setSelected(selectedRecipe != null && selectedRecipe.getDataValue("result_identity") == data.getDataValue("result_identity"));
			recipe.onUp_evnt += onRecipeClicked;
			recipes.Add(recipe);
		}
		// Rows are rounded up, then the visible height is taken off: 10 recipes make 3 rows, so
		// 270 - 248 = 22 of scroll; up to 8 recipes give none.
		float contentLength = ((recipes.Count + COLUMNS - 1) / COLUMNS) * ITEM_SIZE - HEIGHT;
		transform.FindChild("ScrollableArea").GetComponent<tk2dUIScrollableArea>().ContentLength = Mathf.Max(0f, contentLength);
	}

	void clear() {
		foreach (UI_PC_Recipe recipe in recipes) {
			// Unsubscribed before destroying, so no handler is left on the removed items.
			recipe.onUp_evnt -= onRecipeClicked;
			Destroy(recipe.gameObject);
		}
		recipes.Clear();
	}

	void onRecipeClicked(UI_PC_Recipe recipe_in) {
		if (recipe_in.getData().getDataValue("is_known") != "True") {
			return;
		}
		selectedRecipe = recipe_in.getData();
		foreach (UI_PC_Recipe recipe in recipes) {
			recipe.setSelected(recipe == recipe_in);
		}
		NotificationCenter.getI.postNotification("craftRecipeClicked", this);
	}

	void unselectRecipe(object sender_in) {
		selectedRecipe = null;
		foreach (UI_PC_Recipe recipe in recipes) {
			recipe.setSelected(false);
		}
	}
}
