/*
 * Makes a generic interactive that can be used once. A click checks the base flags, has the
 * character say "Yeah!", stores "used" and calls checkState. Both configurate and checkState
 * switch a used object to its "<sprite>_used" frame if one exists.
 */
using Daedalic.Dbtool.Client;
using UnityEngine;

public class SimpleInterativeObject : BaseInteractiveComponent
{
	public override void configurate(DbObject DbObject_in, bool isKnownRoom)
	{
		base.configurate(DbObject_in, isKnownRoom);
		string currentState = this.state;
		if (currentState != null)
		{
			if (!(currentState == "used"))
			{
				if (currentState == "not_used")
				{
					this.isActive = true;
				}
			}
			else
			{
				this.isActive = false;
				string name = base.GetComponent<tk2dSprite>().CurrentSprite.name;
				// The code treats id 0 as no "_used" variant and keeps the current sprite.
				if (base.GetComponent<tk2dSprite>().GetSpriteIdByName(name + "_used") == 0)
				{
					base.GetComponent<tk2dSprite>().SetSprite(name);
				}
				else
				{
					base.GetComponent<tk2dSprite>().SetSprite(name + "_used");
				}
			}
		}
	}

	public override void action()
	{
		base.action();
		if (!this.isActive)
		{
			return;
		}
		if (!this.isChecked)
		{
			return;
		}
		// "Yeah!" is passed as given, not as a phrase key.
		Character.getInstance().talker.talk("Yeah!", 4f, true, -1f, -1f);
		this.isActive = false;
		this.state = "used";
		this.checkState();
	}

	public override void checkState()
	{
		base.checkState();
		string currentState = this.state;
		if (currentState != null)
		{
			if (!(currentState == "used"))
			{
				if (currentState == "not_used")
				{
					this.isActive = true;
				}
			}
			else
			{
				this.isActive = false;
				string name = base.GetComponent<tk2dSprite>().CurrentSprite.name;
				if (base.GetComponent<tk2dSprite>().GetSpriteIdByName(name + "_used") == 0)
				{
					base.GetComponent<tk2dSprite>().SetSprite(name);
				}
				else
				{
					base.GetComponent<tk2dSprite>().SetSprite(name + "_used");
				}
				// Only checkState calls nonActive; a used object restored in configurate only has
				// isActive cleared.
				this.nonActive();
			}
		}
	}
}
