/*
 * Builds, shows and hides the battle-side panels of this partial class: the soldier equipment
 * panel, search, the in-battle panel, camera, tutorial hand, info, the message box, bar diagrams
 * and the choose panel. Most panels follow a create/show/hide pattern. Create looks up scene
 * objects with GameObject.Find, which only returns active objects, so some create methods activate
 * menu first and then hide the panel. Show sets stateMenu and activates fonMenu, menu and the
 * panel. Item codes are packed ints: bits 8–13 hold the type, bits 14 and up the mark (shown as
 * "m" mark+1), and the low byte a count.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using UnityEngine.Advertisements;

public partial class TalbeVan : MonoBehaviour
{
	/// <summary>
	/// Fills the soldier panel for soldiers[nomSoldier] at bases[nomBase] and sets stateMenu to 15.
	/// It instantiates new store rows into armRawImage starting at index 0, and only
	/// hiddenMenuSoldier destroys them, so each show needs a matching hide before the next show.
	/// </summary>
	private void showMenuSoldier()
	{
		int i, k;
		int nomerTrue = 0;
		// Per-mark counters indexed by code >> 14, so a consumable's mark must be 0..3 or the
		// indexing below throws.
		int[] numMedi = new int[4], numSmoke = new int[4], numStim1 = new int[4], numStim2 = new int[4];
		
		menuSoldier.SetActive(true);
		fonMenu.SetActive(true);
		menu.SetActive(true);
		stateMenu = 15;

		// The hospital button depends only on whether technology[30] is nonzero.
		if (technology[30] == 0){
			buttonSoldierToHospital.SetActive(false);
		} else{
			buttonSoldierToHospital.SetActive(true);
		}
		
		// idSoldier packs a names index in bits 8 and up and a familes index in the low byte.
		menuSoldierHeaderText.text = names[soldiers[nomSoldier].idSoldier >> 8] + " " + familes[soldiers[nomSoldier].idSoldier & 0x00FF];

		// Passing timeMax as both now and max makes showDiag give the overlay width Round(0) = 0,
		// so the bar shows the full maximum.
		showDiag(soldiers[nomSoldier].timeMax, soldiers[nomSoldier].timeMax, 120, 270, menuSoldierDiag0[0], menuSoldierDiag1[0]);
		menuSoldierText[0].text = "" + soldiers[nomSoldier].timeMax;
		showDiag(soldiers[nomSoldier].energyMax, soldiers[nomSoldier].energyMax, 150, 270, menuSoldierDiag0[1], menuSoldierDiag1[1]);
		menuSoldierText[1].text = "" + soldiers[nomSoldier].energyMax;
		showDiag(soldiers[nomSoldier].healthMax, soldiers[nomSoldier].healthMax, 170, 270, menuSoldierDiag0[2], menuSoldierDiag1[2]);
		menuSoldierText[2].text = "" + soldiers[nomSoldier].healthMax;

		// The low six bits of shield select the text and shield >> 6 gives the mark. Values other
		// than 0, 13 and 14 leave the previous text in place.
		switch (soldiers[nomSoldier].shield & 0x3F)
		{
			case 0:
				menuSoldierShield.text = nameShield[0];
				break;
			case 13:
				menuSoldierShield.text = nameShield[1] + " m" + ((soldiers[nomSoldier].shield >> 6) + 1);
				break;
			case 14:
				menuSoldierShield.text = nameShield[2] + " m" + ((soldiers[nomSoldier].shield >> 6) + 1);
				break;
		}
		// A nomerHelicopter of 100 selects nameHelicopter[0]. Otherwise the tip entry packs a name
		// index in bits 14 and up and a number in the low 14 bits.
		if (soldiers[nomSoldier].nomerHelicopter == 100){
			menuSoldierHelicopter.text = nameHelicopter[0];
		} else{
			menuSoldierHelicopter.text = nameHelicopter[helicopters[nomBase].tip[soldiers[nomSoldier].nomerHelicopter] >> 14] + " " + (helicopters[nomBase].tip[soldiers[nomSoldier].nomerHelicopter] & 0x3FFF);
		}

		// Lists store items whose type is in the case set below, subject to the technology check.
		for (i = 0; i < bases[nomBase].countStore; i++)
		{
			switch (bases[nomBase].store[i].arm >> 8 & 0x3F)
			{
				case 1:
				case 3:
				case 5:
				case 7:
				case 9:
				case 11:
				case 12:
				case 15:
				case 17:
				case 19:
				case 21:
				case 33:
				case 35:
				case 37:
				case 39:
				case 41:
				case 43:
				case 51:
				case 53:
				case 57:
					// The mark selects a bit: mark 2 tests value 4. technology[type-1] must have
					// it. Except for types 11 and 12, technology[type] must have it as well, or
					// the empty branch skips the item. Example: type 5, mark 1 needs bit value 2
					// in both technology[4] and technology[5].
					if ((technology[(bases[nomBase].store[i].arm >> 8 & 0x3F) - 1] & (int)System.Math.Pow(2, bases[nomBase].store[i].arm >> 14)) != 0)
					{
						if ((bases[nomBase].store[i].arm >> 8 & 0x3F) != 11 && (bases[nomBase].store[i].arm >> 8 & 0x3F) != 12 && (technology[(bases[nomBase].store[i].arm >> 8 & 0x3F)] & (int)System.Math.Pow(2, bases[nomBase].store[i].arm >> 14)) == 0)
						{
						}
						else
						{
							armRawImage[nomerTrue] = Instantiate(proArmRawImage, Vector3.zero, Quaternion.identity);
							armRawImage[nomerTrue].transform.SetParent(menuSoldierContent.transform, false);
							// The row's name holds the item's packed code as a decimal string.
							armRawImage[nomerTrue].name = "" + bases[nomBase].store[i].arm;
							armRawImage[nomerTrue].GetComponent<RawImage>().uvRect = uvArm[bases[nomBase].store[i].arm >> 8 & 0x3F];
							k = (bases[nomBase].store[i].arm >> 14) + 1;
							armRawImage[nomerTrue].transform.Find("Text").gameObject.GetComponent<Text>().text = nameArm[bases[nomBase].store[i].arm >> 8 & 0x3F] + " m" + k;
							armRawImage[nomerTrue].SetActive(true);
							nomerTrue++;
						}
					}
					break;
			}
		}
		// Slot arm[i] == 0 counts as empty and hides both the weapon and its ammo widget.
		for (i = 0; i < menuSoldierArm.Length; i++)
		{
			if (soldiers[nomSoldier].arm[i] != 0)
			{
				k = soldiers[nomSoldier].arm[i] >> 8 & 0x3F;
				int m = (soldiers[nomSoldier].arm[i] >> 14) + 1;
				menuSoldierArm[i].GetComponent<RawImage>().uvRect = uvArm[k];
				menuSoldierArm[i].transform.Find("Text").gameObject.GetComponent<Text>().text = nameArm[k] + " m" + m;
				menuSoldierArm[i].SetActive(true);
				switch (k)
				{
					case 33:
					case 35:
					case 37:
					case 39:
					case 41:
					case 43:
					case 1:
					case 3:
					case 5:
					case 7:
					case 9:
					case 15:
					case 17:
					case 19:
					case 21:
					case 51:
					case 53:
					case 57:
						// Counts carried ammo in slots 3..11: an item whose code >> 8 equals this
						// weapon's code >> 8 plus one. Because code >> 8 is type | mark << 6, that
						// means type+1 with the same mark. Example: type 5 mark 0 gives 5, so it
						// matches items with 6. k is reused as the slot index, since the type in k
						// is no longer needed.
						int rez = 0;
						for (k = 3; k < 12; k++)
						{
							if ((soldiers[nomSoldier].arm[i] >> 8) + 1 == soldiers[nomSoldier].arm[k] >> 8)
							{
								rez++;
							}
						}
						// The low byte of the weapon's code is its loaded count.
						menuSoldierArm[i].transform.Find("Amm").gameObject.GetComponent<Text>().text = "" + (soldiers[nomSoldier].arm[i] & 0x00FF);
						menuSoldierAmm[i].transform.Find("Text").gameObject.GetComponent<Text>().text = "" + rez;
						menuSoldierAmm[i].SetActive(true);
						break;
					default:
						menuSoldierArm[i].transform.Find("Amm").gameObject.GetComponent<Text>().text = "";
						menuSoldierAmm[i].SetActive(false);
						break;
				}
			}
			else
			{
				menuSoldierArm[i].SetActive(false);
				menuSoldierAmm[i].SetActive(false);
			}
		}
		// Resets all sixteen consumable icons and counts before the store and the soldier
		// re-enable them.
		for (i = 0; i < 4; i++)
		{
			menuSoldierMedi[i].SetActive(false);
			numMedi[i] = 0;
			menuSoldierSmoke[i].SetActive(false);
			numSmoke[i] = 0;
			menuSoldierStim1[i].SetActive(false);
			numStim1[i] = 0;
			menuSoldierStim2[i].SetActive(false);
			numStim2[i] = 0;
		}
		// Having the item in the store makes its icon visible even when the soldier carries none,
		// so its count stays 0.
		for (i = 0; i < bases[nomBase].countStore; i++)
		{
			switch (bases[nomBase].store[i].arm >> 8 & 0x3F)
			{
				case 23:
					menuSoldierMedi[bases[nomBase].store[i].arm >> 14].SetActive(true);
					break;
				case 24:
					menuSoldierSmoke[bases[nomBase].store[i].arm >> 14].SetActive(true);
					break;
				case 32:
					menuSoldierStim1[bases[nomBase].store[i].arm >> 14].SetActive(true);
					break;
				case 63:
					menuSoldierStim2[bases[nomBase].store[i].arm >> 14].SetActive(true);
					break;
			}
		}
		// Only slots 3..11 are scanned for consumables, and each matching slot adds one to its
		// mark's count.
		for (i = 3; i < 12; i++)
		{
			switch (soldiers[nomSoldier].arm[i] >> 8 & 0x3F)
			{
				case 23:
					menuSoldierMedi[soldiers[nomSoldier].arm[i] >> 14].SetActive(true);
					numMedi[soldiers[nomSoldier].arm[i] >> 14]++;
					break;
				case 24:
					menuSoldierSmoke[soldiers[nomSoldier].arm[i] >> 14].SetActive(true);
					numSmoke[soldiers[nomSoldier].arm[i] >> 14]++;
					break;
				case 32:
					menuSoldierStim1[soldiers[nomSoldier].arm[i] >> 14].SetActive(true);
					numStim1[soldiers[nomSoldier].arm[i] >> 14]++;
					break;
				case 63:
					menuSoldierStim2[soldiers[nomSoldier].arm[i] >> 14].SetActive(true);
					numStim2[soldiers[nomSoldier].arm[i] >> 14]++;
					break;
			}
		}
		for (i = 0; i < 4; i++)
		{
			menuSoldierMedi[i].transform.Find("Text").gameObject.GetComponent<Text>().text = "" + numMedi[i];
			menuSoldierSmoke[i].transform.Find("Text").gameObject.GetComponent<Text>().text = "" + numSmoke[i];
			menuSoldierStim1[i].transform.Find("Text").gameObject.GetComponent<Text>().text = "" + numStim1[i];
			menuSoldierStim2[i].transform.Find("Text").gameObject.GetComponent<Text>().text = "" + numStim2[i];
		}
	}

	/// <summary>
	/// Destroys the store rows built by showMenuSoldier. The entries are not cleared; it does not
	/// touch fonMenu.
	/// </summary>
	private void hiddenMenuSoldier()
	{
		for (int i = 0; i < armRawImage.Length; i++)
		{
			if (armRawImage[i] != null)
			{
				Destroy(armRawImage[i]);
			}
		}
		menu.SetActive(false);
		menuSoldier.SetActive(false);
	}

	//################################################################### search - 10
	private void createMenuSearch()
	{
		// menu must be active for GameObject.Find to locate MenuSearch beneath it.
		menu.SetActive(true);
		menuSearch = GameObject.Find("MenuSearch");
		hiddenMenuSearch();
	}

	private void showMenuSearch()
	{
		// Sets stateMenu to 10.
		stateMenu = 10;
		fonMenu.SetActive(true);
		menu.SetActive(true);
		menuSearch.SetActive(true);
		// With neither TURN_HUMAN nor TURN_HUMAN_BATTLE set, the back button shows with header
		// constString[91]. During either turn it is hidden and constString[92] is used.
		if ((state & (TURN_HUMAN | TURN_HUMAN_BATTLE)) == 0){
			menuSearch.transform.Find("ButtonBack").gameObject.SetActive(true);
			menuSearch.transform.Find("MenuSearchHeader").GetComponent<Text>().text = constString[91];
		} else{
			menuSearch.transform.Find("ButtonBack").gameObject.SetActive(false);
			menuSearch.transform.Find("MenuSearchHeader").GetComponent<Text>().text = constString[92];
		}
	}

	private void hiddenMenuSearch()
	{
		menu.SetActive(false);
		menuSearch.SetActive(false);
	}

	//################################################################### Menu in battle - 0
	private void createMenuInBattle()
	{
		GameObject GameObjectMom;
		// Each named object has a TextInfo child and a Diag0 bar with a nested Diag1. Index order
		// 0, 1, 2 is time, energy, health, as used by showMenuInBattle.
		string[] nameVariable = new string[] { "MenuInBattleTimeText", "MenuInBattleEnergyText", "MenuInBattleHealthText" };

		menu.SetActive(true);
		// Found while menu is active, since GameObject.Find skips inactive objects.
		menuInBattle = GameObject.Find("MenuInBattle");

		menuInBattleHeaderText = GameObject.Find("MenuInBattleHeader").GetComponent<Text>();
		menuInBattleText = new Text[nameVariable.Length];
		menuInBattleDiag0 = new RawImage[nameVariable.Length];
		menuInBattleDiag1 = new RawImage[nameVariable.Length];

		for (int i = 0; i < nameVariable.Length; i++)
		{
			GameObjectMom = GameObject.Find(nameVariable[i]);
			menuInBattleText[i] = GameObjectMom.transform.Find("TextInfo").gameObject.GetComponent<Text>();
			menuInBattleDiag0[i] = GameObjectMom.transform.Find("Diag0").gameObject.GetComponent<RawImage>();
			menuInBattleDiag1[i] = menuInBattleDiag0[i].transform.Find("Diag1").gameObject.GetComponent<RawImage>();
		}
		menuInBattleArm = GameObject.Find("MenuInBattleArm");
		menuInBattleFire = GameObject.Find("MenuFire");
		menuInBattleGround = GameObject.Find("MenuInBattleGround");
		menuInBattleMedi = GameObject.Find("MenuInBattleMedi");
		menuInBattleReturn = GameObject.Find("ButtonReturn");
		menuInBattleEnemyScroll = GameObject.Find("EnemiesScrollView").GetComponent<ScrollRect>();

		// Object "0" is the template: it is hidden first, so its clones also start inactive. It is
		// cloned maxSoldierBase-1 times, with clone i labelled i+1 and named i, so the index
		// matches soldierAlien. menuInBattleEnemy must already hold maxSoldierBase entries.
		GameObjectMom = GameObject.Find("EnemiesContent");
		menuInBattleEnemy[0] = GameObjectMom.transform.Find("0").gameObject;
		menuInBattleEnemy[0].SetActive(false);
		for (int i = 1; i < maxSoldierBase; i++)
		{
			menuInBattleEnemy[i] = Instantiate(menuInBattleEnemy[0], Vector3.zero, Quaternion.identity);
			menuInBattleEnemy[i].transform.SetParent(GameObjectMom.transform, false);
			menuInBattleEnemy[i].transform.Find("Text").gameObject.GetComponent<Text>().text = "" + (i + 1);
			menuInBattleEnemy[i].name = "" + i;
		}
		GameObjectMom = GameObject.Find("MenuTime");
		menuTimeText = GameObjectMom.transform.Find("Text").gameObject.GetComponent<Text>();
		// The time widget is hidden through the Text's parent, which showMenuInBattle toggles the
		// same way.
		menuTimeText.transform.parent.gameObject.SetActive(false);
		menuInBattleFire.SetActive(false);
		menuInBattleGround.SetActive(false);
		menuInBattleMedi.SetActive(false);
		menuInBattleReturn.SetActive(false);
		hiddenMenuInBattle();
	}

	/// <summary>
	/// A negative nomSoldier means no selection: the header is cleared and all three bars are drawn
	/// as zero.
	/// </summary>
	private void showMenuInBattle()
	{
		int i, j;
		int nomerTrue;
		int mark;

		if (nomSoldier >= 0)
		{
			// The health bar shows healthMax minus health, clamped at 0. Example: healthMax 40 and
			// health 15 give 25.
			int rez = System.Math.Max(soldierBattle[nomSoldier].healthMax - soldierBattle[nomSoldier].health, 0);
			// Shield types below BASE_ROBOT_1 get a person's name. Others get the unit's type
			// name, mark and "#" with the low byte of idSoldier.
			if ((soldierBattle[nomSoldier].shield & 0x3F) < BASE_ROBOT_1)
			{
				menuInBattleHeaderText.text = names[soldierBattle[nomSoldier].idSoldier >> 8] + " " + familes[soldierBattle[nomSoldier].idSoldier & 0x00FF];
			}
			else
			{
				menuInBattleHeaderText.text = nameArm[soldierBattle[nomSoldier].shield & 0x3F] + " m" + (1 + (soldierBattle[nomSoldier].shield >> 6)) + " #" + (soldierBattle[nomSoldier].idSoldier & 0x00FF);
			}
			showDiag(soldierBattle[nomSoldier].time, soldierBattle[nomSoldier].timeMax, 120, 250, menuInBattleDiag0[0], menuInBattleDiag1[0]);
			menuInBattleText[0].text = "" + soldierBattle[nomSoldier].time;
			showDiag(soldierBattle[nomSoldier].energy, soldierBattle[nomSoldier].energyMax, 150, 250, menuInBattleDiag0[1], menuInBattleDiag1[1]);
			menuInBattleText[1].text = "" + soldierBattle[nomSoldier].energy;
			showDiag(rez, soldierBattle[nomSoldier].healthMax, 170, 250, menuInBattleDiag0[2], menuInBattleDiag1[2]);
			menuInBattleText[2].text = "" + rez;
			i = soldierBattle[nomSoldier].arm[0] >> 8 & 0x3F;
			mark = (soldierBattle[nomSoldier].arm[0] >> 14) + 1;
			// The image follows the weapon type only below BASE_ROBOT_1. The three tank-track
			// types use uvArm[7] and other units uvArm[9], while the text below still follows the
			// weapon type.
			if ((soldierBattle[nomSoldier].shield & 0x3F) < BASE_ROBOT_1)
			{
				menuInBattleArm.GetComponent<RawImage>().uvRect = uvArm[i];
			}
			else if ((soldierBattle[nomSoldier].shield & 0x3F) == BASE_TANK_0_TRACK || (soldierBattle[nomSoldier].shield & 0x3F) == BASE_TANK_2_TRACK || (soldierBattle[nomSoldier].shield & 0x3F) == BASE_TANK_4_TRACK){
				menuInBattleArm.GetComponent<RawImage>().uvRect = uvArm[7];
			} else{
				menuInBattleArm.GetComponent<RawImage>().uvRect = uvArm[9];
			}
			// Type 0 is an empty main slot: it gets nameArm[0] and no count.
			if (i > 0)
			{
				menuInBattleArm.transform.Find("Text").gameObject.GetComponent<Text>().text = nameArm[i] + " m" + mark;
				// For the listed types, the low byte of arm[0] is shown as the loaded count. All
				// other types show an empty string.
				switch (i)
				{
					case 33:
					case 35:
					case 37:
					case 39:
					case 41:
					case 43:
					case 1:
					case 3:
					case 5:
					case 7:
					case 9:
					case 47:
					case 49:
					case 51:
					case 53:
					case 55:
					case 15:
					case 17:
					case 19:
					case 21:
					case 27:
					case 29:
					case 59:
					case 61:
						menuInBattleArm.transform.Find("Amm").gameObject.GetComponent<Text>().text = "" + (soldierBattle[nomSoldier].arm[0] & 0x00FF);
						break;
					default:
						menuInBattleArm.transform.Find("Amm").gameObject.GetComponent<Text>().text = "";
						break;
				}
			}
			else
			{
				menuInBattleArm.transform.Find("Text").gameObject.GetComponent<Text>().text = nameArm[i];
				menuInBattleArm.transform.Find("Amm").gameObject.GetComponent<Text>().text = "";
			}
		}
		else
		{
			menuInBattleHeaderText.text = "";
			showDiag(0, 0, 120, 250, menuInBattleDiag0[0], menuInBattleDiag1[0]);
			menuInBattleText[0].text = "0";
			showDiag(0, 0, 150, 250, menuInBattleDiag0[1], menuInBattleDiag1[1]);
			menuInBattleText[1].text = "0";
			showDiag(0, 0, 170, 250, menuInBattleDiag0[2], menuInBattleDiag1[2]);
			menuInBattleText[2].text = "0";
		}
		// Scrolls the enemy list back to the top each time.
		menuInBattleEnemyScroll.verticalNormalizedPosition = 1f;
		nomerTrue = 0;
		for (i = 0; i < maxSoldierBase; i++)
		{
			// nomerTrue becomes 1 if any present soldier (idBase != 0) has time below timeMax.
			if (soldierBattle[i].idBase != 0 && soldierBattle[i].time < soldierBattle[i].timeMax)
			{
				nomerTrue = 1;
			}
			// An alien entry shows only when it is present, has health below healthMax, and no
			// active smoke lies within distance 300 (squared 90000). Example: smoke at (0,0) and
			// an alien at (200,200) give 80000, so it stays hidden.
			if (soldierAlien[i].idBase != 0 && soldierAlien[i].health < soldierAlien[i].healthMax)
			{
				for (j = 0; j < 16; j++)
				{
					if (smoke[j].time != 0 && (System.Math.Pow(smoke[j].posX - soldierAlien[i].posX, 2) + System.Math.Pow(smoke[j].posZ - soldierAlien[i].posZ, 2) < 90000))
					{
						break;
					}
				}
				if (j == 16)
				{
					menuInBattleEnemy[i].SetActive(true);
				}
				else
				{
					menuInBattleEnemy[i].SetActive(false);
				}
			}
			else
			{
				menuInBattleEnemy[i].SetActive(false);
			}
		}

		// Return is offered only when no present soldier has time below its maximum and neither
		// battle-turn bit is set.
		menuInBattleReturn.SetActive((nomerTrue == 0) && ((state & (TURN_HUMAN_BATTLE | TURN_ALIEN_BATTLE)) == 0) );
		// The time widget shows only at stepInBattle 1 during a human turn.
		if (stepInBattle == 1 && (state & (TURN_HUMAN | TURN_HUMAN_BATTLE)) != 0){
			menuTimeText.transform.parent.gameObject.SetActive(true);
		} else{
			menuTimeText.transform.parent.gameObject.SetActive(false);
		}
		menuInBattle.SetActive(true);
		stateMenu = MENU_CLOSE;

		// A nonzero helpI advances the tutorial one step per call. Listed steps show a message,
		// and setHand then places the pointer for the new step.
		if (helpI != 0){
			helpI += 1;
			switch (helpI)
			{
			case 3:
				showMessage(constString[141], 0, 0);
				break;
			case 4:
				showMessage(constString[142], 0, 0);
				break;
			case 6:
				showMessage(constString[143], 0, 0);
				break;
			case 9:
				showMessage(constString[141], 0, 0);
				break;
			case 10:
				showMessage(constString[142], 0, 0);
				break;
			case 12:
				showMessage(constString[145], 0, 0);
				break;
			case 15:
				showMessage(constString[147], 0, 0);
				break;
			case 16:
				showMessage(constString[142], 0, 0);
				break;
			case 18:
				showMessage(constString[148], 0, 0);
				break;
			case 20:
				showMessage(constString[149], 0, 0);
				break;
			}
			setHand();
		}
	}

	private void hiddenMenuInBattle()
	{
		menuInBattle.SetActive(false);
	}

	//################################################################### Menu Cam
	private void createMenuCam()
	{
		menuCam = GameObject.Find("MenuCam");
		hiddenMenuCam();
	}

	private void showMenuCam()
	{
		menuCam.SetActive(true);
	}

	private void hiddenMenuCam()
	{
		menuCam.SetActive(false);
	}

	//################################################################### Menu Hand
	private void createMenuHand()
	{
		menuHand = GameObject.Find("MenuHand");
		hand = GameObject.Find("Hand");
		menuHand.SetActive(false);
	}

	/// <summary>
	/// Resets the pointer's scale, rotation and handStep, then places it for helpI. Steps 0, 14 and
	/// 15 hide it. An unlisted step leaves it visible at its previous position.
	/// </summary>
	private void setHand()
	{
		menuHand.SetActive(true);
		handIs = true;
		hand.transform.localScale = Vector3.one;
		hand.transform.rotation = Quaternion.identity;
		handStep = 0;
		switch (helpI){
		case 0:
		case 14:
		case 15:
			menuHand.SetActive(false);
			break;
		case 2:
			hand.transform.localPosition = new Vector3(0, -200, 0);
			break;
		case 3:
		case 9:
			hand.transform.localPosition = GameObject.Find("ButtonNextSoldier").transform.localPosition;
			break;
		case 4:
		case 7:
		case 10:
		case 12:
		case 16:
		case 18:
			hand.transform.localPosition = GameObject.Find("MenuInBattleArm").transform.localPosition;
			break;
		case 5:
		case 11:
		case 17:
			// Choose-list items sit inside a scroll view, so world position is copied instead of
			// localPosition.
			hand.transform.position = GameObject.Find("MenuChoose/MenuChooseScrollView/Viewport/MenuChooseContent/3").transform.position;
			break;
		case 6:
			hand.transform.position = GameObject.Find("MenuInBattle/EnemiesScrollView/Viewport/EnemiesContent/0").transform.position;
			// Points the hand sideways at the first enemy entry by turning it -90° about world Z.
			hand.transform.Rotate(0f, 0f, -90f, Space.World);
			break;
		case 8:
		case 13:
		case 19:
			hand.transform.position = GameObject.Find("MenuChoose/MenuChooseScrollView/Viewport/MenuChooseContent/1").transform.position;
			break;
		case 20:
			hand.transform.localPosition = GameObject.Find("ButtonNextStep").transform.localPosition;
			break;
		}
	}

	/// <summary>
	/// Animates the pointer with handStep, which grows by Time.deltaTime per call. When handIs is
	/// false it only hides menuHand.
	/// </summary>
	private void showHand()
	{
		float step;
		if (!handIs){
			menuHand.SetActive(false);
		} else{
			handStep += Time.deltaTime;
			switch (helpI){
			case 2:
				// Step 2 pulses twice. Scale goes 1 → 0.67 at 0.25 s (1 − 4·0.25·0.33), back to 1
				// at 0.5 s, 0.67 at 0.75 s and 1 at 1 s. It holds until 1.25 s, stays hidden until
				// 2.5 s, then setHand restarts the cycle.
				if (handStep < 0.25f){
					step = 1f - 4f * handStep * 0.33f;
					hand.transform.localScale = new Vector3(step, step, 1);
				} else if (handStep < 0.50f){
					step = 1f - 4f * (0.5f - handStep) * 0.33f;
					hand.transform.localScale = new Vector3(step, step, 1);
				} else if (handStep < 0.75f){
					step = 1f - 4f * (handStep - 0.5f) * 0.33f;
					hand.transform.localScale = new Vector3(step, step, 1);
				} else if (handStep < 1f){
					step = 1f - 4f * (1f - handStep) * 0.33f;
					hand.transform.localScale = new Vector3(step, step, 1);
				} else if (handStep < 1.25f){
				} else if (handStep < 2.5f){
					menuHand.SetActive(false);
				} else{
					setHand();
				}
				break;
			case 3:
			case 4:
			case 5:
			case 6:
			case 7:
			case 8:
			case 9:
			case 10:
			case 11:
			case 12:
			case 13:
			case 16:
			case 17:
			case 18:
			case 19:
			case 20:
				// Other steps pulse once, hold until 0.75 s, hide until 2 s, then restart through
				// setHand.
				if (handStep < 0.25f){
					step = 1f - 4f * handStep * 0.33f;
					hand.transform.localScale = new Vector3(step, step, 1);
				} else if (handStep < 0.50f){
					step = 1f - 4f * (0.5f - handStep) * 0.33f;
					hand.transform.localScale = new Vector3(step, step, 1);
				} else if (handStep < 0.75f){
				} else if (handStep < 2f){
					menuHand.SetActive(false);
				} else{
					setHand();
				}
				break;
			}
			// While the choose panel is open, the pointer follows its item every call so it stays
			// on target if the list scrolls.
			switch (helpI){
			case 5:
			case 11:
			case 17:
				if (menuChoose.activeSelf){
					hand.transform.position = GameObject.Find("MenuChoose/MenuChooseScrollView/Viewport/MenuChooseContent/3").transform.position;
				}
				break;
			case 8:
			case 13:
			case 19:
				if (menuChoose.activeSelf){
					hand.transform.position = GameObject.Find("MenuChoose/MenuChooseScrollView/Viewport/MenuChooseContent/1").transform.position;
				}
				break;
			}
		}
	}

	//################################################################### Menu Info - 23
	private void createMenuInfo()
	{
		menu.SetActive(true);
		menuInfo = GameObject.Find("MenuInfo");
		menuInfoHeader = GameObject.Find("InfoHeader").GetComponent<Text>();
		menuInfoText = GameObject.Find("InfoText").GetComponent<Text>();
		menuInfoImage = GameObject.Find("InfoRawImage").GetComponent<RawImage>();
		menuInfoLayoutElement = GameObject.Find("InfoRawImage").GetComponent<LayoutElement>();
		hiddenMenuInfo();
	}

	private void showMenuInfo()
	{
		// Sets stateMenu to 23.
		stateMenu = 23;
		fonMenu.SetActive(true);
		menu.SetActive(true);
		menuInfo.SetActive(true);
	}

	private void hiddenMenuInfo()
	{
		menu.SetActive(false);
		menuInfo.SetActive(false);
	}

	//################################################################### hide all
	private void hiddenAllMenu()
	{
		// Does not include the search, in-battle, camera, info or message panels. It does include
		// hiddenMenuSoldier, so the soldier panel's store rows are destroyed too.
		hiddenMenuMain();
		hiddenMenuBases();
		hiddenMenuBattle();
		hiddenMenuSponsors();
		hiddenMenuRestart();
		hiddenMenuBaseInfo();
		hiddenMenuSoldiers();
		hiddenMenuBuild();
		hiddenMenuResearch();
		hiddenMenuManufacture();
		hiddenMenuStore();
		hiddenMenuPurchase();
		hiddenMenuSell();
		hiddenMenuSoldier();
	}

	//################################################################### messages
	private void createMessage()
	{
		message = GameObject.Find("Message");
		messageText = GameObject.Find("MessageText").GetComponent<Text>();
		// Only images 1..13 are looked up and hidden, so index 0 is unused and img 0 in
		// showMessage shows no image.
		for (int i = 1; i < 14; i++)
		{
			messageRawImage[i] = GameObject.Find("MessageRawImage" + i);
			messageRawImage[i].SetActive(false);
		}
		messageButtonCancel = GameObject.Find("MessageButtonCancel");
		hiddenMessage();
	}

	/// <summary>
	/// If no message is visible, it shows the text, the image numbered img, and the cancel button
	/// only when act &gt; 0, and stores act in messageAct. Otherwise it pushes the message onto the
	/// buffers at nomMessageString.
	/// </summary>
	private void showMessage(string str1, int img, int act)
	{
		if (!message.activeSelf)
		{
			messageAct = act;
			messageText.text = str1;
			for (int i = 1; i < 14; i++)
			{
				messageRawImage[i].SetActive(i == img);
			}
			messageButtonCancel.SetActive((act > 0));
			message.SetActive(true);
		}
		else
		{
			bufMessageString[nomMessageString] = str1;
			imgMessageString[nomMessageString] = img;
			actMessageString[nomMessageString] = act;
			nomMessageString++;
		}
	}

	/// <summary>
	/// Pops the most recent queued message after hiding. The box is now inactive, so showMessage
	/// displays it. Queued messages therefore appear in reverse order of arrival.
	/// </summary>
	private void hiddenMessage()
	{
		message.SetActive(false);
		if (nomMessageString > 0)
		{
			nomMessageString--;
			showMessage(bufMessageString[nomMessageString], imgMessageString[nomMessageString], actMessageString[nomMessageString]);
		}
	}

	//################################################################### show diag
	private void showDiag(int now, int max, int limit, int widthMax, RawImage diag0, RawImage diag1)
	{
		// diag0 is the frame, sized from max. diag1 is an overlay sized from max − now using the
		// same scale factor. A max equal to limit fills widthMax.
		float step;
		float steps = 1f;
		// When max exceeds limit, the ratio is divided by 10 until it is at most 1, and steps
		// records the same factor so the overlay uses that scale too. Example: max 300, limit 120
		// gives 2.5, then 0.25 with steps 0.1; widthMax 250 makes the frame 62 + 2 = 64 wide
		// (Math.Round takes 62.5 to the even 62).
		step = (float)max / limit;
		while (step > 1f)
		{
			step /= 10f;
			steps /= 10f;
		}
		diag0.rectTransform.SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, (float)System.Math.Round(step * widthMax) + 2f);
		// Example continued: now 100 gives (300 − 100)/120 · 0.1 ≈ 0.167, and times 250 that
		// rounds to 42. When now equals max the overlay width is 0.
		step = (float)(max - now) / limit * steps;
		diag1.rectTransform.SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, (float)System.Math.Round(step * widthMax));
	}

	//################################################################### choose
	private void createMenuChoose()
	{
		// Every choose-panel object is found while active, then the panel and all four buttons are
		// hidden.
		menuChoose = GameObject.Find("MenuChoose");
		menuChooseContent = GameObject.Find("MenuChooseContent");
		menuChooseButton = GameObject.Find("MenuChooseButton");
		menuChooseButton2 = GameObject.Find("MenuChooseButton2");
		menuChooseButtonBack1 = GameObject.Find("ButtonBack1");
		menuChooseButtonBack2 = GameObject.Find("ButtonBack2");
		menuChooseScroll = GameObject.Find("MenuChooseScrollView").GetComponent<ScrollRect>();
		menuChoose.SetActive(false);
		menuChooseButton.SetActive(false);
		menuChooseButton2.SetActive(false);
		menuChooseButtonBack1.SetActive(false);
		menuChooseButtonBack2.SetActive(false);
	}
}
