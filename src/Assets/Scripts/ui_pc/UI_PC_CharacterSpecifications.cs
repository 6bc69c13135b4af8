/*
 * Shows the character's level, exp and free skill points with each skill's value, and lets the
 * plus buttons spend a free point on a skill. Each skill child's name is also its field in the
 * specs row.
 */
using UnityEngine;
using System;

public class UI_PC_CharacterSpecifications : MonoBehaviour {

	void Awake() {
		foreach (Transform skill in transform.FindChild("skills")) {
			// Copied for each iteration so each closure keeps its own skill's name.
			string specName = skill.name;
			skill.FindChild("plus").GetComponent<tk2dUIItem>().OnClick += () => addSkillPoint(specName);
		}
	}

	void OnEnable() {
		refresh();
	}

	void addSkillPoint(string specName) {
		CharacterData model = Character.getInstance().model;
		int freePoints = Convert.ToInt32(model.specs.getDataValue("free_skill_points"));
		// With no free points a click does nothing; refresh hides the buttons at zero.
		if (freePoints <= 0) {
			return;
		}
		model.setAnySpec(specName, (Convert.ToInt32(model.specs.getDataValue(specName)) + 1).ToString());
		model.setAnySpec("free_skill_points", (freePoints - 1).ToString());
		// Other views update from this notice; refresh redraws this one.
		NotificationCenter.getI.postNotification("updateCharacterStats", this);
		refresh();
	}

	void refresh() {
		DbObject specs = Character.getInstance().model.specs;
		setText(transform, "level_txt", LanguageManager.Instance.GetTextValue("Level") + ": " + specs.getDataValue("level"));
		setText(transform, "exp_txt", LanguageManager.Instance.GetTextValue("exp") + ": " + specs.getDataValue("exp"));
		setText(transform, "points_txt", LanguageManager.Instance.GetTextValue("Skill points") + ": " + specs.getDataValue("free_skill_points"));
		// Compared as text: only the exact string 0 hides the plus buttons.
		bool hasPoints = specs.getDataValue("free_skill_points") != "0";
		foreach (Transform skill in transform.FindChild("skills")) {
			setText(skill, "value_txt", specs.getDataValue(skill.name));
			skill.FindChild("plus").gameObject.SetActive(hasPoints);
		}
	}

	void setText(Transform parent, string childName, string text) {
		tk2dTextMesh textMesh = parent.FindChild(childName).GetComponent<tk2dTextMesh>();
		textMesh.text = text;
		textMesh.Commit();
	}
}
