/*
 * Builds and fills the base-management menus: research, manufacture, store, purchase, sell and
 * transfer, plus the soldier menu's setup. Each menu has a create method that activates the shared
 * menu root, caches its UI objects with GameObject.Find and hides it again, so the create methods
 * must run before the show methods that use those cached references. Each show method reads the
 * current base bases[nomBase] into those objects and sets stateMenu to that menu's number (9, 11,
 * 12, 13, 14 or 17). The store, sell and transfer menus clone a hidden template row into a scroll
 * view for each entry, and only their hide methods destroy those clones. Item codes are unpacked
 * with shifts and masks, and countingStore1 turns a store entry into the figure shown in its space
 * column.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public partial class TalbeVan : MonoBehaviour {

	/// <summary>
	/// Takes the item type from bits 8 to 13 of arm ((arm &gt;&gt; 8) &amp; 63, since &gt;&gt;
	/// binds tighter than &amp;) and turns count into a figure for that type. Most types divide by
	/// a per-type size and round up, tank track and side types multiply by 4, type 31 returns count
	/// unchanged, and any unlisted type gives 0. Example: type 3 with count 90 gives ceil(90 / 40)
	/// = 3, and type 1 with count 100 gives exactly 1. The result fills the MenuStoreSpace column
	/// in showMenuStore.
	/// </summary>
	ushort countingStore1(ushort arm, ushort count){
		switch(arm >> 8 & 63){
			case 1:
				return (ushort)Math.Ceiling(count / 100f);
			case 2:
				return (ushort)Math.Ceiling(count / 200f);
			case 3:
				return (ushort)Math.Ceiling(count / 40f);
			case 4:
				return (ushort)Math.Ceiling(count / 200f);
			case 5:
				return (ushort)Math.Ceiling(count / 40f);
			case 6:
				return (ushort)Math.Ceiling(count / 200f);
			case 7:
			case 39:
				return (ushort)Math.Ceiling(count / 20f);
			case 8:
			case 40:
				return (ushort)Math.Ceiling(count / 100f);
			case 9:
			case 41:
				return (ushort)Math.Ceiling(count / 9f);
			case 10:
			case 42:
				return (ushort)Math.Ceiling(count / 50f);
			case 11:
				return (ushort)Math.Ceiling(count / 100f);
			case 12:
				return (ushort)Math.Ceiling(count / 50f);
			case 13:
				return (ushort)Math.Ceiling(count / 10f);
			case 14:
				return (ushort)Math.Ceiling(count / 5f);
			case 15:
			case 43:
				return (ushort)Math.Ceiling(count / 7f);
			case 16:
			case 44:
				return (ushort)Math.Ceiling(count / 50f);
			case 17:
			case 33:
			case 51:
				return (ushort)Math.Ceiling(count / 50f);
			case 18:
			case 34:
			case 52:
				return (ushort)Math.Ceiling(count / 100f);
			case 19:
			case 35:
			case 53:
				return (ushort)Math.Ceiling(count / 20f);
			case 20:
			case 36:
			case 54:
				return (ushort)Math.Ceiling(count / 100f);
			case 21:
			case 37:
			case 55:
				return (ushort)Math.Ceiling(count / 20f);
			case 22:
			case 38:
			case 56:
				return (ushort)Math.Ceiling(count / 100f);
			case 23:
				return (ushort)Math.Ceiling(count / 100f);
			case 24:
				return (ushort)Math.Ceiling(count / 50f);
			// These six named constants multiply rather than divide, so each unit counts as 4.
			// They share the 6-bit type space with the numeric cases and may not equal any of
			// them, or the switch will not compile.
			case BASE_TANK_0_TRACK:
			case BASE_TANK_2_TRACK:
			case BASE_TANK_4_TRACK:
				return (ushort)Math.Ceiling(count * 4f);
			case BASE_TANK_0_SIDE:
			case BASE_TANK_2_SIDE:
			case BASE_TANK_4_SIDE:
				return (ushort)Math.Ceiling(count * 4f);
			// Type 31 is counted one to one; the name-building code also treats this type apart
			// and shows it without a level.
			case 31:
				return count;
			case 32:
			case 63:
				return (ushort)Math.Ceiling(count / 200f);
			default:
				return 0;
		}
	}

	/// <summary>
	/// Sums the count of each active manufacture slot of the current base nomBase; slots at or past
	/// countProduct are ignored. The += on a short narrows the sum back to short at each step.
	/// </summary>
	short countingProduct(){
		short count = 0;
		for(int i = 0; i < bases[nomBase].countProduct; i++){
			count += bases[nomBase].product[i].count;
		}
		return count;
	}

	/// <summary>
	/// The parameter nomBase hides the field of the same name, so this counts helicopters for the
	/// base passed in, not for the current one. A slot counts as occupied when its tip is nonzero,
	/// and exactly three slots are checked.
	/// </summary>
	short countingHelicopter(int nomBase){
		short count = 0;
		for(int i = 0; i < 3; i++){
			if(helicopters[nomBase].tip[i] != 0){
				count++;
			}
		}
		return count;
	}

	/// <summary>
	/// Activates the menu root first because GameObject.Find only returns active objects, so the
	/// lookups below would come back null under a hidden root. Caches the three summary texts and
	/// four rows of name, count and progress texts, then hides the menu. Must run before
	/// showMenuResearch.
	/// </summary>
	void createMenuResearch(){
		menu.SetActive(true);
		menuResearch = GameObject.Find("MenuResearch");
		menuResearchTextResearchAll1 = GameObject.Find("TextResearchAll1").GetComponent<Text>();
		menuResearchTextResearchAll2 = GameObject.Find("TextResearchAll2").GetComponent<Text>();
		menuResearchTextResearchAll3 = GameObject.Find("TextResearchAll3").GetComponent<Text>();
		for(int i = 0; i < 4; i++){
			menuResearchItem[i] = GameObject.Find("MenuResearchItem"+(i+1)).GetComponent<Text>();
			researchCount[i] = GameObject.Find("ResearchCount"+(i+1)).GetComponent<Text>();
			researchProgress[i] = GameObject.Find("ResearchProgress"+(i+1)).GetComponent<Text>();
		}
		menuResearchNew = GameObject.Find("MenuResearchNew");
		menuResearchConfirm = GameObject.Find("MenuResearchConfirm");
		hiddenMenuResearch();
	}

	/// <summary>
	/// Fills the research panel from the current base's research slots, hides unused rows, writes
	/// the summary lines and shows the panel with stateMenu 9. Expects countResearch to be at most
	/// 4, the number of cached rows.
	/// </summary>
	void showMenuResearch(){
		int i, j, g, k = 0;
		long n;
		bool noChange = true;
		for(i = 0; i < bases[nomBase].countResearch; i++){
			menuResearchItem[i].gameObject.SetActive(true);
			// For ordinary items the low 6 bits of tip hold the type and the bits above them the
			// level, shown one-based: tip = 70 gives type 6 and "m2".
			if((bases[nomBase].research[i].tip & 63) != 31){
				menuResearchItem[i].text = nameArm[bases[nomBase].research[i].tip & 63] + " m" + (1 + (bases[nomBase].research[i].tip >> 6));
			}else if(technology[30] > 0){
				// Finds the lowest clear bit among the first seven: g ends as that bit's value, or
				// 128 if all seven are set. Example: technology[30] = 7 stops at g = 8 and shows
				// +70.
				g = 1;
				j = 0;
				while(g < 128){
					if((technology[30] & g) == 0){
						break;
					}
					g <<= 1;
					j++;
				}
				menuResearchItem[i].text = constString[69] + " +" + ((g - 1) * 10);
			}else{
				menuResearchItem[i].text = constString[83];
			}
			researchCount[i].text = "" + bases[nomBase].research[i].count;
			// The remaining time is a signed long, so a ready time already passed gives a negative
			// value and lands in the first band.
			n = (long)bases[nomBase].research[i].ready - timeGame;
			// The bands are 1800, 7200, 28800 and 115200, each four times the previous one.
			// Each band picks a coarse progress text instead of showing an exact time.
			if(n < 1800){
				researchProgress[i].text = constString[84];
			}else if(n < 7200){
				researchProgress[i].text = constString[85];
			}else if(n < 28800){
				researchProgress[i].text = constString[86];
			}else if(n < 115200){
				researchProgress[i].text = constString[87];
			}else{
				researchProgress[i].text = constString[88];
			}
			// k totals the people assigned across all slots, for the summary lines below.
			k += bases[nomBase].research[i].count;
			// Any slot with a nonzero dCount marks pending changes, which hides the New button and
			// shows Confirm.
			if(bases[nomBase].research[i].dCount != 0){
				noChange = false;
			}
		}
		for( ; i < 4; i++){
			menuResearchItem[i].gameObject.SetActive(false);
		}
		// The three lines show unassigned scientists, assigned ones, and free laboratory places at
		// 10 per laboratory. Example: 12 scientists, 3 laboratories and k = 8 give 4, 8 and 22.
		menuResearchTextResearchAll1.text = constString[107] + ": " + (bases[nomBase].countScientists - k);
		menuResearchTextResearchAll2.text = constString[108] + ": " + k;
		menuResearchTextResearchAll3.text = constString[109] + ": " + (bases[nomBase].countLaboratories*10 - k);
		menuResearchNew.SetActive(bases[nomBase].countResearch < 4 & noChange);
		menuResearchConfirm.SetActive(!noChange);
		menuResearch.SetActive(true);
		fonMenu.SetActive(true);
		menu.SetActive(true);
		stateMenu = 9;
	}

	/// <summary>
	/// Hides both the root and the panel; the cached references stay valid for the next show.
	/// </summary>
	void hiddenMenuResearch(){
		menu.SetActive(false);
		menuResearch.SetActive(false);
	}

	/// <summary>
	/// Follows the same pattern as createMenuResearch: activates the root so Find can reach the
	/// panel's children, caches the three summary texts and four rows, and hides the panel. Must
	/// run before showMenuManufacture.
	/// </summary>
	void createMenuManufacture(){
		menu.SetActive(true);
		menuManufacture = GameObject.Find("MenuManufacture");
		menuManufactureTextManufactureAll1 = GameObject.Find("TextManufactureAll1").GetComponent<Text>();
		menuManufactureTextManufactureAll2 = GameObject.Find("TextManufactureAll2").GetComponent<Text>();
		menuManufactureTextManufactureAll3 = GameObject.Find("TextManufactureAll3").GetComponent<Text>();
		for(int i = 0; i < 4; i++){
			menuManufactureItem[i] = GameObject.Find("MenuManufactureItem"+(i+1)).GetComponent<Text>();
			manufactureCount[i] = GameObject.Find("ManufactureCount"+(i+1)).GetComponent<Text>();
			manufactureProgress[i] = GameObject.Find("ManufactureProgress"+(i+1)).GetComponent<Text>();
		}
		menuManufactureNew = GameObject.Find("MenuManufactureNew");
		menuManufactureConfirm = GameObject.Find("MenuManufactureConfirm");
		hiddenMenuManufacture();
	}

	/// <summary>
	/// Fills the manufacture panel from the current base's product slots in the same way as the
	/// research panel, but with technicians and works, and sets stateMenu to 11.
	/// </summary>
	void showMenuManufacture(){
		int i;
		int j = 0;
		long n;
		bool noChange = true;
		for(i = 0; i < bases[nomBase].countProduct; i++){
			menuManufactureItem[i].gameObject.SetActive(true);
			// Each row reads as batch size times name and level. Here countProduct[type] is the
			// per-type array, not the slot count on the base. Example: tip 65 gives type 1 and
			// "m2".
			menuManufactureItem[i].text = countProduct[bases[nomBase].product[i].tip & 63] + "x " + nameArm[bases[nomBase].product[i].tip & 63] + " m" + (1 + (bases[nomBase].product[i].tip >> 6));
			manufactureCount[i].text = "" + bases[nomBase].product[i].count;
			n = (long)bases[nomBase].product[i].ready - timeGame;
			// Remaining time is shown as the number of 1800-unit steps, rounded up: n = 4000 shows
			// 3 and n = 1800 shows 1.
			manufactureProgress[i].text = "" + Math.Ceiling(n / 1800f);
			j += bases[nomBase].product[i].count;
			if(bases[nomBase].product[i].dCount != 0){
				noChange = false;
			}
		}
		for(; i < 4; i++){
			menuManufactureItem[i].gameObject.SetActive(false);
		}
		menuManufactureTextManufactureAll1.text = constString[110] + ": " + (bases[nomBase].countTechnicians - j);
		menuManufactureTextManufactureAll2.text = constString[111] + ": " + j;
		// Free capacity is 10 places per works minus the technicians already assigned.
		menuManufactureTextManufactureAll3.text = constString[112] + ": " + (bases[nomBase].countWorks*10 - j);
		menuManufactureNew.SetActive(bases[nomBase].countProduct < 4 & noChange);
		menuManufactureConfirm.SetActive(!noChange);
		menuManufacture.SetActive(true);
		fonMenu.SetActive(true);
		menu.SetActive(true);
		stateMenu = 11;
	}

	void hiddenMenuManufacture(){
		menu.SetActive(false);
		menuManufacture.SetActive(false);
	}

	/// <summary>
	/// Finds the scroll view and its content, and hides the MenuStoreItemData row, the template
	/// that showMenuStore clones.
	/// </summary>
	void createMenuStore(){
		menu.SetActive(true);
		menuStore = GameObject.Find("MenuStore");
		menuStoreContent = GameObject.Find("MenuStoreContent");
		menuStoreItemData = GameObject.Find("MenuStoreItemData");
		menuStoreItemData.gameObject.SetActive(false);
		menuStoreScroll = GameObject.Find("MenuStoreScroll View").GetComponent<ScrollRect>();
		hiddenMenuStore();
	}

	/// <summary>
	/// Opens the panel with stateMenu 12, then lists each entry of the current base's store as a
	/// cloned row with its name, quantity and space figure.
	/// </summary>
	void showMenuStore(){
		menuStore.SetActive(true);
		fonMenu.SetActive(true);
		menu.SetActive(true);
		stateMenu = 12;
		// A normalized position of 1 scrolls the list to its top.
		menuStoreScroll.verticalNormalizedPosition = 1;
		for(int i = 0; i < bases[nomBase].countStore; i++){
			// Each clone is kept in menuStoreItemDatas so hiddenMenuStore can destroy it; that
			// method walks the first 64 slots.
			menuStoreItemDatas[i] = Instantiate(menuStoreItemData, Vector3.zero, Quaternion.identity);
			menuStoreItemDatas[i].SetActive(true);
			// Passing false keeps the clone's local layout values instead of its world position,
			// so it sits inside the content object as the template does.
			menuStoreItemDatas[i].transform.SetParent(menuStoreContent.transform, false);
			// Store codes pack the type in bits 8 to 13 and the level in the bits from 14 up,
			// unlike research and product codes. Type 31 is shown without a level.
			if((bases[nomBase].store[i].arm >> 8 & 63) != 31){
				menuStoreItemDatas[i].GetComponent<Text>().text = nameArm[bases[nomBase].store[i].arm >> 8 & 63] + " m" + ((bases[nomBase].store[i].arm >> 14) + 1);
			}else{
				menuStoreItemDatas[i].GetComponent<Text>().text = nameArm[bases[nomBase].store[i].arm >> 8 & 63];
			}
			menuStoreItemDatas[i].transform.Find("MenuStoreQuantity").gameObject.GetComponent<Text>().text = "" + bases[nomBase].store[i].count;
			menuStoreItemDatas[i].transform.Find("MenuStoreSpace").gameObject.GetComponent<Text>().text = "" + countingStore1(bases[nomBase].store[i].arm, bases[nomBase].store[i].count);
		}
	}

	/// <summary>
	/// Destroys each row clone the store list made and nulls its slot so the next show starts
	/// empty, then hides the panel.
	/// </summary>
	void hiddenMenuStore(){
		for(int i = 0; i < 64; i++){
			if(menuStoreItemDatas[i] != null){
				Destroy(menuStoreItemDatas[i]);
				menuStoreItemDatas[i] = null;
			}
		}
		menu.SetActive(false);
		menuStore.SetActive(false);
	}

	void createMenuPurchase(){
		int i;
		// The names are in the order of purchaseCountText, so index i in the count arrays matches
		// the i-th name.
		String[] nameObj = new string[]{"PurchaseSoldiersCount", "PurchaseScientistCount", "PurchaseTechnicianCount", "PurchaseHelicopter1Count", "PurchaseHelicopter2Count", "PurchaseHelicopter3Count", "PurchaseGunCount", "PurchaseAmmunitionCount", "PurchaseAxCount", "PurchaseFuelCount", "PurchaseMediCount", "PurchaseSmokeCount"};
		menu.SetActive(true);
		menuPurchase = GameObject.Find("MenuPurchase");
		purchaseSumText = GameObject.Find("TextPurchaseSum").GetComponent<Text>();
		for(i = 0; i < nameObj.Length; i++){
			purchaseCountText[i] = GameObject.Find(nameObj[i]).GetComponent<Text>();
		}
		hiddenMenuPurchase();
	}

	/// <summary>
	/// Opens the purchase panel with stateMenu 13, shows current funds, and resets the running sum
	/// and all twelve counts to zero.
	/// </summary>
	void showMenuPurchase(){
		menuPurchase.SetActive(true);
		fonMenu.SetActive(true);
		menu.SetActive(true);
		stateMenu = 13;
		// This Find runs only after the panel has been activated, which it needs because Find only
		// sees active objects.
		GameObject.Find("TextPurchaseFunds").GetComponent<Text>().text = constString[113] + ": " + funds;
		purchaseSum = 0;
		purchaseSumText.text = constString[114] + ": 0";
		for(int i = 0; i < 12; i++){
			purchaseCount[i] = 0;
			purchaseCountText[i].text = "0";
		}
	}

	void hiddenMenuPurchase(){
		menu.SetActive(false);
		menuPurchase.SetActive(false);
	}

	/// <summary>
	/// Caches the sell panel and hides its template row MenuSellItem, which showMenuSell clones.
	/// </summary>
	void createMenuSell(){
		menu.SetActive(true);
		menuSell = GameObject.Find("MenuSell");
		sellSumText = GameObject.Find("TextSellSum").GetComponent<Text>();
		menuSellContent = GameObject.Find("MenuSellContent");
		menuSellItem = GameObject.Find("MenuSellItem");
		menuSellItem.gameObject.SetActive(false);
		menuSellScroll = GameObject.Find("MenuSellScroll View").GetComponent<ScrollRect>();
		hiddenMenuSell();
	}

	/// <summary>
	/// Builds one sell row per sellable entry of the current base in a fixed order: soldiers,
	/// scientists, technicians, helicopters, then store items. j is the running row index passed to
	/// showMenuSellStr. Each row's GameObject name holds an id: divided by 65536 it gives the group
	/// (1 scientists, 2 technicians, 3 helicopter slot, 4 store entry), and the remainder gives the
	/// slot index. Soldier rows use idSoldier itself.
	/// </summary>
	void showMenuSell(){
		int i, j = 0;
		ushort k;
		menuSell.SetActive(true);
		fonMenu.SetActive(true);
		menu.SetActive(true);
		stateMenu = 14;
		menuSellScroll.verticalNormalizedPosition = 1;
		GameObject.Find("TextSellFunds").GetComponent<Text>().text = constString[113] + ": " + funds;
		sellSum = 0;
		sellSumText.text = constString[115] + ": 0";
		// Clears all 89 chosen-to-sell counts, the full row capacity, before the rows are built.
		for(i = 0; i < 89; i++){
			sellCountSell[i] = 0;
		}
		for(i = 0; i < maxSoldiers; i++){
			if(soldiers[i].idBase != bases[nomBase].idBase){
				continue;
			}
			// Soldiers whose shield type is BASE_ROBOT_1 or above are left out, as are soldiers of
			// other bases.
			if((soldiers[i].shield & 63) >= BASE_ROBOT_1){
				continue;
			}
			// idSoldier packs two name indexes: the part above bit 8 picks the first name and the
			// low byte the family name. Each soldier row offers one unit at price 0.
			showMenuSellStr(soldiers[i].idSoldier.ToString(), names[soldiers[i].idSoldier >> 8] + " " + familes[soldiers[i].idSoldier & 255], j, 1, 0);
			j++;
		}
		k = 0;
		// Scientists in slots with a positive ready value count as busy and are subtracted from
		// the sellable total.
		for(i = 0; i < bases[nomBase].countResearch; i++){
			if(bases[nomBase].research[i].ready > 0){
				k += bases[nomBase].research[i].count;
			}
		}
		showMenuSellStr((65536).ToString(), constString[89], j, (ushort)(bases[nomBase].countScientists - k), 0);
		j++;
		k = 0;
		for(i = 0; i < bases[nomBase].countProduct; i++){
			if(bases[nomBase].product[i].ready > 0){
				k += bases[nomBase].product[i].count;
			}
		}
		showMenuSellStr((131072).ToString(), constString[90], j, (ushort)(bases[nomBase].countTechnicians - k), 0);
		j++;
		for(i = 0; i < 3; i++){
			if(helicopters[nomBase].tip[i] == 0){
				continue;
			}
			// A helicopter's tip packs the model in bits 14 and up and a number in the low 14
			// bits; the row shows both.
			showMenuSellStr((196608 + i).ToString(), nameHelicopter[helicopters[nomBase].tip[i] >> 14] + " " + (helicopters[nomBase].tip[i] & 16383), j, 1, 0);
			j++;
		}
		for(i = 0; i < bases[nomBase].countStore; i++){
			if((bases[nomBase].store[i].arm >> 8 & 63) != 31){
				// Store items are priced at half of priceArm for their type, divided as integers,
				// so a price of 25 gives 12.
				showMenuSellStr((262144 + i).ToString(), nameArm[bases[nomBase].store[i].arm >> 8 & 63] + " m" + ((bases[nomBase].store[i].arm >> 14) + 1), j, bases[nomBase].store[i].count, priceArm[bases[nomBase].store[i].arm >> 8 & 63] / 2);
			}else{
				showMenuSellStr((262144 + i).ToString(), nameArm[bases[nomBase].store[i].arm >> 8 & 63], j, bases[nomBase].store[i].count, priceArm[bases[nomBase].store[i].arm >> 8 & 63] / 2);
			}
			j++;
		}
	}

	/// <summary>
	/// Stores count sc and price sp at row i1 in the parallel arrays, clones the template row under
	/// the content object and writes its texts. Setting name on a Button component renames its
	/// GameObject, so the up and down buttons both end up named after row i1.
	/// </summary>
	void showMenuSellStr(string nameId, string nameStr, int i1, ushort sc, int sp){
		sellCount[i1] = sc;
		sellPrice[i1] = sp;
		menuSellItems[i1] = Instantiate(menuSellItem, Vector3.zero, Quaternion.identity);
		menuSellItems[i1].SetActive(true);
		menuSellItems[i1].transform.SetParent(menuSellContent.transform, false);
		menuSellItems[i1].name = nameId;
		menuSellItems[i1].GetComponent<Text>().text = nameStr;
		menuSellItems[i1].transform.Find("SellCount").gameObject.GetComponent<Text>().text = "" + sellCount[i1];
		menuSellItems[i1].transform.Find("ButtonUp").gameObject.GetComponent<Button>().name = "" + i1;
		menuSellItems[i1].transform.Find("ButtonDown").gameObject.GetComponent<Button>().name = "" + i1;
		// Shows the amount chosen to sell, which showMenuSell has just zeroed.
		menuSellItems[i1].transform.Find("SellCountSell").gameObject.GetComponent<Text>().text = "" + sellCountSell[i1];
		menuSellItems[i1].transform.Find("SellPrice").gameObject.GetComponent<Text>().text = "" + sellPrice[i1];
	}

	/// <summary>
	/// Hides the sell panel and destroys each row clone in the 89 slots, leaving every slot null
	/// for the next build.
	/// </summary>
	void hiddenMenuSell(){
		menu.SetActive(false);
		menuSell.SetActive(false);
		for(int i = 0; i < 89; i++){
			if(menuSellItems[i] != null){
				Destroy(menuSellItems[i]);
				menuSellItems[i] = null;
			}
		}
	}

	/// <summary>
	/// Caches the transfer panel and hides its template row MenuTransferItem for showMenuTransfer
	/// to clone.
	/// </summary>
	void createMenuTransfer(){
		menu.SetActive(true);
		menuTransfer = GameObject.Find("MenuTransfer");
		transferSumText = GameObject.Find("TextTransferSum").GetComponent<Text>();
		menuTransferContent = GameObject.Find("MenuTransferContent");
		menuTransferItem = GameObject.Find("MenuTransferItem");
		menuTransferItem.gameObject.SetActive(false);
		menuTransferScroll = GameObject.Find("MenuTransferScroll View").GetComponent<ScrollRect>();
		hiddenMenuTransfer();
	}

	/// <summary>
	/// Builds the transfer rows in the same order and with the same id scheme as showMenuSell, with
	/// stateMenu 17. Costs come from the transfer arrays instead of sale prices.
	/// </summary>
	void showMenuTransfer(){
		int i, j = 0;
		ushort k;
		menuTransfer.SetActive(true);
		fonMenu.SetActive(true);
		menu.SetActive(true);
		stateMenu = 17;
		menuTransferScroll.verticalNormalizedPosition = 1;
		GameObject.Find("TextTransferFunds").GetComponent<Text>().text = constString[113] + ": " + funds;
		transferSum = 0;
		transferSumText.text = constString[116] + ": 0";
		for(i = 0; i < 89; i++){
			transferCountTransfer[i] = 0;
		}
		for(i = 0; i < maxSoldiers; i++){
			if(soldiers[i].idBase != bases[nomBase].idBase){
				continue;
			}
			if((soldiers[i].shield & 63) >= BASE_ROBOT_1){
				continue;
			}
			// Unlike the sell list, soldiers with a nonzero ready value are also left out.
			if(soldiers[i].ready != 0){
				continue;
			}
			showMenuTransferStr(soldiers[i].idSoldier.ToString(), names[soldiers[i].idSoldier >> 8] + " " + familes[soldiers[i].idSoldier & 255], j, 1, transferMan[0]);
			j++;
		}
		k = 0;
		// Reads all four research slots, not just the first countResearch; any slot with a
		// positive ready value counts as busy.
		for(i = 0; i < 4; i++){
			if(bases[nomBase].research[i].ready > 0){
				k += bases[nomBase].research[i].count;
			}
		}
		showMenuTransferStr((65536).ToString(), constString[89], j, (ushort)(bases[nomBase].countScientists - k), transferMan[1]);
		j++;
		k = 0;
		for(i = 0; i < 4; i++){
			if(bases[nomBase].product[i].ready > 0){
				k += bases[nomBase].product[i].count;
			}
		}
		showMenuTransferStr((131072).ToString(), constString[90], j, (ushort)(bases[nomBase].countTechnicians - k), transferMan[2]);
		j++;
		for(i = 0; i < 3; i++){
			if(helicopters[nomBase].tip[i] == 0){
				continue;
			}
			// The model tip >> 14 picks its cost with an offset of one, so model 1 uses
			// transferHelicopter[0]. The model part must be at least 1 here, since 0 would index
			// -1 and throw.
			showMenuTransferStr((196608 + i).ToString(), nameHelicopter[helicopters[nomBase].tip[i] >> 14] + " " + (helicopters[nomBase].tip[i] & 16383), j, 1, transferHelicopter[(helicopters[nomBase].tip[i]>>14) - 1]);
			j++;
		}
		for(i = 0; i < bases[nomBase].countStore; i++){
			if((bases[nomBase].store[i].arm >> 8 & 63) != 31){
				showMenuTransferStr((262144 + i).ToString(), nameArm[bases[nomBase].store[i].arm >> 8 & 63] + " m" + ((bases[nomBase].store[i].arm >> 14) + 1), j, bases[nomBase].store[i].count, transferArm[bases[nomBase].store[i].arm >> 8 & 63]);
			}else{
				showMenuTransferStr((262144 + i).ToString(), nameArm[bases[nomBase].store[i].arm >> 8 & 63], j, bases[nomBase].store[i].count, transferArm[bases[nomBase].store[i].arm >> 8 & 63]);
			}
			j++;
		}
	}

	/// <summary>
	/// Works like showMenuSellStr but on the transfer arrays: stores count tc and cost tp at row
	/// i1, clones the template, and renames both buttons to i1.
	/// </summary>
	void showMenuTransferStr(string nameId, string nameStr, int i1, ushort tc, int tp){
		transferCount[i1] = tc;
		transferPrice[i1] = tp;
		menuTransferItems[i1] = Instantiate(menuTransferItem, Vector3.zero, Quaternion.identity);
		menuTransferItems[i1].SetActive(true);
		menuTransferItems[i1].transform.SetParent(menuTransferContent.transform, false);
		menuTransferItems[i1].name = nameId;
		menuTransferItems[i1].GetComponent<Text>().text = nameStr;
		menuTransferItems[i1].transform.Find("TransferCount").gameObject.GetComponent<Text>().text = "" + transferCount[i1];
		menuTransferItems[i1].transform.Find("ButtonUp").gameObject.GetComponent<Button>().name = "" + i1;
		menuTransferItems[i1].transform.Find("ButtonDown").gameObject.GetComponent<Button>().name = "" + i1;
		menuTransferItems[i1].transform.Find("TransferCountTransfer").gameObject.GetComponent<Text>().text = "" + transferCountTransfer[i1];
		menuTransferItems[i1].transform.Find("TransferPrice").gameObject.GetComponent<Text>().text = "" + transferPrice[i1];
	}

	/// <summary>
	/// Hides the transfer panel and destroys each row clone among the 89 slots.
	/// </summary>
	void hiddenMenuTransfer(){
		menu.SetActive(false);
		menuTransfer.SetActive(false);
		for(int i = 0; i < 89; i++){
			if(menuTransferItems[i] != null){
				Destroy(menuTransferItems[i]);
				menuTransferItems[i] = null;
			}
		}
	}

	/// <summary>
	/// Activates the root so the soldier panel's children can be found, then caches them. These are
	/// three stat blocks (time, energy, health), each with a text and a pair of nested images; one
	/// arm and one ammo slot per element of menuSoldierArm; four each of the medi, smoke and two
	/// stim slots; and the hidden ProtoArmRawImage template. Ends by calling hiddenMenuSoldier.
	/// </summary>
	void createMenuSoldier(){
		GameObject gameObj;
		string[] nameMenu = new string[]{"MenuSoldierTimeText", "MenuSoldierEnergyText", "MenuSoldierHealthText"};
		menu.SetActive(true);
		menuSoldier = GameObject.Find("MenuSoldier");
		menuSoldierHeaderText = GameObject.Find("MenuSoldierHeader").GetComponent<Text>();
		menuSoldierText = new Text[nameMenu.Length];
		menuSoldierDiag0 = new RawImage[nameMenu.Length];
		menuSoldierDiag1 = new RawImage[nameMenu.Length];
		for(int i = 0; i < nameMenu.Length; i++){
			gameObj = GameObject.Find(nameMenu[i]);
			menuSoldierText[i] = gameObj.transform.Find("TextInfo").gameObject.GetComponent<Text>();
			menuSoldierDiag0[i] = gameObj.transform.Find("Diag0").gameObject.GetComponent<RawImage>();
			// Diag1 is looked up under Diag0, not under the block, so in the scene it must be a
			// child of Diag0.
			menuSoldierDiag1[i] = menuSoldierDiag0[i].transform.Find("Diag1").gameObject.GetComponent<RawImage>();
		}
		// menuSoldierArm must already be allocated. Its length also sets how many ammo slots are
		// read, so menuSoldierAmm needs at least as many elements.
		for(int i = 0; i < menuSoldierArm.Length; i++){
			menuSoldierArm[i] = GameObject.Find("MenuSoldierArm"+i);
			menuSoldierAmm[i] = GameObject.Find("MenuSoldierAmm"+i);
		}
		gameObj = GameObject.Find("MenuSoldierHelicopter");
		menuSoldierHelicopter = gameObj.transform.Find("TextInfo").gameObject.GetComponent<Text>();
		gameObj = GameObject.Find("MenuSoldierButtonShield");
		menuSoldierShield = gameObj.transform.Find("MenuSoldierButtonShieldText").gameObject.GetComponent<Text>();
		menuSoldierContent = GameObject.Find("MenuSoldierContent");
		proArmRawImage = GameObject.Find("ProtoArmRawImage");
		proArmRawImage.SetActive(false);
		buttonSoldierToHospital = GameObject.Find("ButtonSoldierToHospital");
		for(int i = 0; i < 4; i++){
			menuSoldierMedi[i] = GameObject.Find("MenuSoldierMedi"+i);
			menuSoldierSmoke[i] = GameObject.Find("MenuSoldierSmoke"+i);
			menuSoldierStim1[i] = GameObject.Find("MenuSoldierStim1_"+i);
			menuSoldierStim2[i] = GameObject.Find("MenuSoldierStim2_"+i);
		}
		hiddenMenuSoldier();
	}
}
