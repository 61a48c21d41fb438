using System;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Advertisements;
using UnityEngine.EventSystems;

public partial class TalbeVan : MonoBehaviour
{
    /// <summary>
    /// Runs the action for one button code. A code with no matching case passes through the switch
    /// and does nothing. Several branches leave early with return instead of break, which skips the
    /// shared hiddenMenuChoose at the end of the chooser branch.
    /// </summary>
    public void clickButton(int nomButton)
    {
        // These locals are scratch space that many branches reuse, so each branch assigns what it
        // reads first. After a search loop, i (or j, tt) is often tested against the loop limit: a
        // value below the limit means the loop broke on a match.
        int i, j, k, kol, kol1, kol2, kol3;
        uint tt;
        short t, t1;
        float ff;
        int helBase;
        bool fits;
        ushort[] arm, armt;

        switch (nomButton)
        {
            // Main Button

            case 1:
                hiddenMenuMain();
                showMenuBases();
                break;
            case 2:
                hiddenMenuMain();
                showMenuBattle();
                break;
            case 3:
                hiddenMenuMain();
                showMenuSponsors();
                break;
            case 4:
                // Opens the store page of this app through the market: URL scheme, built from
                // Application.identifier.
                Application.OpenURL("market://details?id=" + Application.identifier);
                break;
            case 5:
                hiddenMenuMain();
                showMenuRestart();
                break;
            case 6:
                Application.Quit();
                break;

            // Stats

            case 10:
                hiddenMenuMain();
                // sendTop runs first. Then all twenty rows of the top table are deactivated and
                // their nick texts emptied, so entries from an earlier visit are not left on
                // screen, and the page is shown.
                sendTop();
                for (i = 0; i < 20; i++)
                {
                    topN[i].SetActive(false);
                    topNic[i].text = string.Empty;
                }
                showTopPage();
                break;

            case 11:
                // Runs as a coroutine, so the screenshot and share work can span several frames
                // instead of finishing inside this press.
                StartCoroutine(ShareScreenshot());
                break;

            case 12:
                hiddenMenuMain();
                showMenuOptions();
                break;

            case 13:
                // Choice list 14 is the info category list. A pick there reaches code 710, which
                // saves the category in menuinfo1 and reopens the chooser as list 15 with that
                // category's entries.
                menuChooseAct = 14;
                showMenuChoose();
                break;

            case 14:
                // checkSkipTime and checkAds(1) run before the test, so the test reads newTime,
                // timeGame and tipAds after those calls.
                checkSkipTime();
                checkAds(1);
                // Allows a skip only when the time since timeGame is below a limit that shrinks as
                // timeGame grows, in bands of 15*60*60. Example: timeGame 20*3600 = 72000 lies in
                // the second band, so newTime - timeGame must be under 0.99*3600 = 3564. Above
                // 195*3600 the limit is 0.09*3600 = 324. tipAds == 0 passes whatever the times
                // are.
                if (
                    (newTime - timeGame < 1.49f * 60 * 60 && timeGame <= 15 * 60 * 60) ||
                    (newTime - timeGame < 0.99f * 60 * 60 && timeGame <= 30 * 60 * 60 && timeGame > 15 * 60 * 60) ||
                    (newTime - timeGame < 0.74f * 60 * 60 && timeGame <= 45 * 60 * 60 && timeGame > 30 * 60 * 60) ||
                    (newTime - timeGame < 0.59f * 60 * 60 && timeGame <= 60 * 60 * 60 && timeGame > 45 * 60 * 60) ||
                    (newTime - timeGame < 0.54f * 60 * 60 && timeGame <= 75 * 60 * 60 && timeGame > 60 * 60 * 60) ||
                    (newTime - timeGame < 0.49f * 60 * 60 && timeGame <= 90 * 60 * 60 && timeGame > 75 * 60 * 60) ||
                    (newTime - timeGame < 0.44f * 60 * 60 && timeGame <= 105 * 60 * 60 && timeGame > 90 * 60 * 60) ||
                    (newTime - timeGame < 0.39f * 60 * 60 && timeGame <= 120 * 60 * 60 && timeGame > 105 * 60 * 60) ||
                    (newTime - timeGame < 0.34f * 60 * 60 && timeGame <= 135 * 60 * 60 && timeGame > 120 * 60 * 60) ||
                    (newTime - timeGame < 0.29f * 60 * 60 && timeGame <= 150 * 60 * 60 && timeGame > 135 * 60 * 60) ||
                    (newTime - timeGame < 0.24f * 60 * 60 && timeGame <= 165 * 60 * 60 && timeGame > 150 * 60 * 60) ||
                    (newTime - timeGame < 0.19f * 60 * 60 && timeGame <= 180 * 60 * 60 && timeGame > 165 * 60 * 60) ||
                    (newTime - timeGame < 0.14f * 60 * 60 && timeGame <= 195 * 60 * 60 && timeGame > 180 * 60 * 60) ||
                    (newTime - timeGame < 0.09f * 60 * 60 && timeGame > 195 * 60 * 60) ||
                    tipAds == 0
                    )
                {
                    sendSkipTime();
                }
                else
                {
                    // Refused skips open a message with action code 12. Confirming it goes to
                    // answer 104, where code 12 shows an ad, just as code 11 does.
                    showMessage(constString[127], 0, 12);
                }
                break;

            // Nic Form

            case 100:
                // Only a non-empty nick is accepted. The text is copied into nic before sendNic,
                // so the send reads the new value.
                nic = nicText.text;
                if (nic != string.Empty)
                {
                    sendNic();
                    hiddenNicForm();
                    showMenuMain();
                    // GameObject.Find only finds active objects, so the main menu is shown before
                    // the Nic label is looked up, and hidden again right after.
                    GameObject.Find("Nic").GetComponent<Text>().text = nic;
                    hiddenMenuMain();
                }
                break;

            // Base Name Form

            case 102:
                // Takes one of three paths once a name is entered. With the size dropdown visible
                // it creates an extra base. With a slot whose idBase is 0 it starts a new game.
                // Otherwise it renames the current base. The name is written into bases[nomBase]
                // before any funds check, so it stays there even when funds are too low.
                if (baseNameText.text != string.Empty)
                {
                    bases[nomBase].name = baseNameText.text;
                    if (baseNameSize.gameObject.activeSelf)
                    {
                        // The dropdown index starts at 0 and base types at 1. Example: value 2
                        // gives tip 3, which needs funds of at least priceBase[3] + priceBuild[0].
                        bases[nomBase].tip = (byte)(baseNameSize.value + 1);
                        if (funds >= priceBase[bases[nomBase].tip] + priceBuild[0])
                        {
                            sendNewBase();
                        }
                        else
                        {
                            showMenuBases();
                            showMessage(constString[0], 0, 0);
                        }
                    }
                    else
                    {
                        // An empty slot without the size choice is the first base of a game. Code
                        // 501 clears idBase and opens this form without the dropdown, so it lands
                        // here and calls sendNewGame with tip 1.
                        if (bases[nomBase].idBase == 0)
                        {
                            bases[nomBase].tip = 1;
                            sendNewGame();
                        }
                        else
                        {
                            sendRenameBase();
                        }
                    }
                    // The form closes after each of the three paths, including the one where funds
                    // were too low.
                    hiddenBaseNameForm();
                }
                break;

            case 103:
                hiddenBaseNameForm();
                showMenuBases();
                break;


            // Message

            case 104:
                // Answer to a confirmation message. messageAct selects the action; the cases match
                // the third argument given to showMessage by the buttons that asked.
                switch (messageAct)
                {
                    case 1:
                        // Action 1 dismantles, then dropPole clears the current field.
                        sendDismantle();
                        dropPole();
                        break;

                    case 2:
                        sendBattleBreak();
                        // Action 2 comes from the leave-battle message of code 1704. It puts state
                        // back to PREPARE_DEPLOYMENT and selects base 0.
                        state = PREPARE_DEPLOYMENT;
                        nomBase = 0;
                        break;

                    case 3:
                        sendSoldierToHospital();
                        hiddenMenuSoldier();
                        break;

                    case 5: // дымовая шашка
                        sendBattleSmoke();
                        break;

                    case 6: // скрыть базу
                        // Action 6 comes from code 210 when the base is not hidden yet. Hiding
                        // needs at least 30000 funds. A base whose fHidden is already set skips
                        // this message and calls sendHiddenBase directly.
                        if (funds >= 30000)
                        {
                            sendHiddenBase();
                        }
                        else
                        {
                            showMessage(constString[0], 0, 0); // нет денег
                        }
                        break;

                    case 7:
                        sendSoldierToStore();
                        break;

                    case 8:
                        // Action 8 comes from chooser list 13. The price is half of count times
                        // unit price, in integer math, for the item whose id is the low six bits
                        // of soldierSetArm. Example: count 4 and unit price 300 give 600.
                        if (countProduct[soldierSetArm & 0x3f] * priceArm[soldierSetArm & 0x3f] / 2 > funds)
                        {
                            showMessage(constString[0], 0, 0); // нет денег
                        }
                        else
                        {
                            // Item codes given to countingStore keep the type in the high byte, so
                            // the id is shifted left by 8. Store space is countStores * 64.
                            // Example: 2 stores hold up to 128.
                            i = countingStore(new ushort[] {(ushort)((soldierSetArm & 0x3f) << 8) }, new ushort[] {(ushort)countProduct[soldierSetArm & 0x3f] }, nomBase);
                            if (i > bases[nomBase].countStores * 64)
                            {
                                showMessage(constString[13], 0, 0);
                            }
                            else
                            {
                                hiddenMenuResearch();
                                sendNewProduct();
                            }
                        }
                        break;

                    case 9:
                        // Action 9 comes from code 2203 when a vehicle taken off a helicopter
                        // still has health left.
                        sendSetHelicopter();
                        break;

                    case 10: // новый бой
                        sendBattleInit();
                        break;

                    case 11:
                    // Actions 11 (Play in sponsors) and 12 (a refused time skip) both play an ad.
                    // adsAct keeps which one asked, for the result handler. showAds is set even
                    // when tipAds matches none of the three kinds.
                    case 12:
                        hiddenMenuSponsors();
                        hiddenMenuMain();
                        showAds = true;
                        adsAct = messageAct;
                        // tipAds picks the ad kind: 1 plays the rewarded placement through Unity
                        // Advertisement with HandleShowResult as callback, 2 the rewarded video
                        // object, 3 the interstitial object.
                        switch (tipAds)
                        {
                            case 1: // Unity ADS
                                ShowOptions options = new ShowOptions();
                                options.resultCallback = HandleShowResult;
                                Advertisement.Show("rewardedVideo", options);
                                break;

                            case 2: // Video Admob
                                rewardBasedVideo.Show();
                                break;

                            case 3: // Interstitial Admob
                                interstitial.Show();
                                break;
                        }
                        break;

                    case 13:
                        sendBattleStim1();
                        break;

                    case 14:
                        sendBattleStim2();
                        break;

                    case 15:
                        // Action 15 confirms the throw picked in battle list 2. Animation 99
                        // starts and kolFire is set to 1.
                        setAnim(soldierBattle[nomSoldier], 99);
                        hiddenMenuInBattle();
                        // P_THROW marks the throw under way; it blocks the other battle buttons,
                        // which all require stateMenu0 == 0.
                        stateMenu0 |= P_THROW;
                        kolFire = 1;
                        break;

                    case 16:
                        // Action 16 comes from the reload entry when the weapon's low byte is not
                        // zero. Confirming reloads anyway and sets P_BUSY, as the direct reload
                        // does.
                        sendBattleRecharge();
                        // P_BUSY marks an action waiting on its animation or reply.
                        stateMenu0 |= P_BUSY;
                        break;

                    case 17:
                        // Action 17 comes from code 301. It closes the battle menu and asks again
                        // with action 18.
                        hiddenMenuBattle();
                        showMessage(constString[7], 0, 18);
                        break;

                    case 18:
                        // Action 18 starts a battle with helpI 1, the first tutorial step. Answer
                        // 105 for the same message starts it with helpI 0, so the two buttons
                        // choose with or without tutorial.
                        helpI = 1;
                        newBattle = 1;
                        sendNewBattle();
                        break;

                    case 19: // выйти из игры
                        Application.Quit();
                        break;

                    case 20:
                        // Action 20 comes from code 2000 and leaves options without saving. The
                        // dropdowns are not reset here.
                        hiddenMenuOptions();
                        showMenuMain();
                        break;

                    case 21: // восстановить настройки меню Research
                        // The +/- buttons change count and dCount together, so subtracting dCount
                        // undoes unsent edits. Example: count 3 with dCount 2 returns to 1, and
                        // dCount is cleared.
                        for (i = 0; i < bases[nomBase].countResearch; i++)
                        {
                            bases[nomBase].research[i].count -= bases[nomBase].research[i].dCount;
                            bases[nomBase].research[i].dCount = 0;
                        }
                        hiddenMenuResearch();
                        showMenuBases();
                        break;

                    case 22: // восстановить настройки меню Manufacture
                        // Same undo for production rows, using the dCount kept by the 1102-1109
                        // buttons.
                        for (i = 0; i < bases[nomBase].countProduct; i++)
                        {
                            bases[nomBase].product[i].count -= bases[nomBase].product[i].dCount;
                            bases[nomBase].product[i].dCount = 0;
                        }
                        hiddenMenuManufacture();
                        showMenuBases();
                        break;

                    case 23:
                        // Actions 23, 24 and 25 drop the pending purchase, sale or transfer by
                        // closing the menu. The pending counts are not cleared in this method.
                        hiddenMenuPurchase();
                        showMenuBases();
                        break;

                    case 24:
                        hiddenMenuSell();
                        showMenuBases();
                        break;
                    case 25:
                        hiddenMenuTransfer();
                        showMenuBases();
                        break;

                    case 27: // отмена строительства
                        // Action 27 comes from code 800 while building. It discards the object
                        // being placed and reopens the build menu.
                        dropBuildObject();
                        showMenuBuild();
                        break;

                    case -1:
                        // Action -1 opens chooser list 9, whose pick sets chooseSearchBase and
                        // moves on to list 5.
                        menuChooseAct = 9;
                        showMenuChoose();
                        break;

                    case -2: 
                        sendGetAll();
                        break;

                    case -3:
                        // Action -3 comes from the not-enough-moves message of code 1705. It
                        // closes the fire panel and removes the aim ray, the same as code 1700.
                        menuInBattleFire.SetActive(false);
                        Destroy(rayShot);
                        rayShot = null;
                        showMenuInBattle();
                        break;
                }
                // Every answer closes the message. Menus other than the battle view then recheck
                // their ready state.
                hiddenMessage();
                if (stateMenu != MENU_CLOSE) checkReady();
                break;

            case 105: 
                // Second answer button of a message. It closes the message before acting, unlike
                // 104, and handles only codes 10, 17 and 18.
                hiddenMessage();
                if (stateMenu != MENU_CLOSE) checkReady();
                // Code 10 here ends the battle just as action 2 does in 104. Code 17 opens the
                // info category list. Code 18 starts the battle without the tutorial.
                switch (messageAct)
                {
                    case 10:
                        sendBattleBreak();
                        state = PREPARE_DEPLOYMENT;
                        nomBase = 0;
                        break;
                    case 17:
                        hiddenMenuBattle();
                        showMenuMain();
                        menuChooseAct = 14;
                        showMenuChoose();
                        break;

                    case 18:
                        helpI = 0;
                        newBattle = 1;
                        sendNewBattle();
                        break;
                }
                break;

            case 106: 
                // Works only outside the tutorial. From the info list (stateMenu 1, list 15) it
                // steps back to the category list at the saved scroll position. In stateMenu 10 it
                // clears the search base and asks for newBattle 42.
                if (helpI == 0)
                {
                    hiddenMenuChoose();
                    switch (stateMenu)
                    {
                        case 1:
                            // menuinfo1ScrollPos was saved by list 14 before list 15 opened, so
                            // the category list reopens where it was.
                            if (menuChooseAct == 15)
                            {
                                menuChooseAct = 14;
                                showMenuChoose();
                                menuChooseScroll.verticalNormalizedPosition = menuinfo1ScrollPos;
                            }
                            break;

                        case 10:
                            chooseSearchBase = -1;
                            newBattle = 42;
                            sendNewBattle();
                            break;
                    }
                }
                break;
            
            // Bases

            case 200: // возврат в главное меню
                hiddenMenuBases();
                dropPole();
                showMenuMain();
                break;

            case 201: // информация о базе
                hiddenMenuBases();
                showMenuBaseInfo();
                break;

            case 202:
                // Chooser list 1: a pick of 100 opens the soldier list; any other value is taken
                // as the helicopter index and opens that helicopter's list.
                menuChooseAct = 1;
                showMenuChoose();
                break;

            case 203: // строительство
                hiddenMenuBases();
                showMenuBuild();
                break;

            case 204: // меню исследования
                hiddenMenuBases();
                showMenuResearch();
                break;
                
            case 205: // меню производства
                hiddenMenuBases();
                showMenuManufacture();
                break;

            case 206:
                hiddenMenuBaseInfo();
                showMenuStore();
                break;

            case 207: // меню покупки
                hiddenMenuBases();
                showMenuPurchase();
                break;

            case 208: // меню продажи
                hiddenMenuBases();
                showMenuSell();
                break;

            case 209: // перенос на другую базу
                // A transfer needs a second base. Chooser list 8 then opens the transfer menu. The
                // picked base index stays in soldierSetArm, which code 1602 reads as the target
                // base.
                if (kolBase > 1)
                {
                    menuChooseAct = 8;
                    showMenuChoose();
                }
                else
                {
                    showMessage(constString[1], 0, 0);
                }
                break;

            case 210: // скрытие базы
                // A base already marked hidden is sent at once. A visible one first asks, with
                // action 6, which checks the 30000 funds.
                if (bases[nomBase].fHidden != 0)
                {
                    sendHiddenBase();
                }
                else
                {
                    showMessage(constString[2] + bases[nomBase].name + constString[3], 0, 6);
                }
                break;

            case 211: // выбор базы 1-4
            case 212:
            case 213:
            case 214:
                // The base index is nomButton - 211, so 211 to 214 give 0 to 3. Example: 213
                // selects nomBase 2. Pressing the base already selected does nothing.
                if (nomBase != nomButton - 211)
                {
                    dropPole();
                    nomBase = (byte)(nomButton - 211);
                    // An existing base gets its field rebuilt. An empty slot opens the name form
                    // with the size dropdown, which leads to the extra-base path of code 102.
                    if (bases[nomBase].idBase > 0)
                    {
                        createPole(1, nomBase);
                        drawBasesIcon();
                    }
                    else
                    {
                        hiddenMenuBases();
                        // The camera viewport is set to the full screen before the form appears.
                        camera1.rect = new Rect(0, 0, 1, 1);
                        showBaseNameForm(true);
                    }
                }
                break;

            case 215: // переименовать базу
                hiddenMenuBases();
                camera1.rect = new Rect(0, 0, 1, 1);
                showBaseRenameForm();
                break;

            // Battle

            case 300: // возврат в главное меню
                hiddenMenuBattle();
                showMenuMain();
                break;

            case 301:
                // Opens the battle-start message with action 17.
                showMessage(constString[135], 0, 17);
                break;

            case 302:
                // newBattle is set before chooser list 5 opens. The helicopter check there then
                // sends this value through sendNewBattle.
                newBattle = 2;
                menuChooseAct = 5;
                showMenuChoose();
                break;

            case 303:
                // tt stops at the first base that exists and is not hidden; 4 means there is none,
                // so the search cannot start.
                for (tt = 0; tt < 4; tt++) if (bases[tt].idBase != 0 && bases[tt].fHidden == 0) break;
                if (tt >= 4)
                {
                    showMessage(constString[4], 0, 0);
                    break;
                }
                // Needs a soldier assigned to a helicopter (nomerHelicopter < 100) at a visible
                // base. The loop leaves i < maxSoldiers on the first match.
                for (i = 0; i < maxSoldiers; i++)
                {
                    if (soldiers[i].idBase != 0 && soldiers[i].nomerHelicopter < 100)
                    {
                        for (tt = 0; tt < 4; tt++) if (bases[tt].idBase == soldiers[i].idBase && bases[tt].fHidden == 0) break;
                        if (tt < 4) break;
                    }
                }
                // i reaches maxSoldiers only when no soldier on a helicopter belongs to a visible
                // base. The player is then sent to the bases menu.
                if (i >= maxSoldiers)
                {
                    showMessage(constString[5], 0, 0);
                    hiddenMenuBattle();
                    showMenuBases();
                    break;
                }
                hiddenMenuBattle();
                // With a crew ready, the search starts as newBattle 4 and the search menu is
                // shown.
                newBattle = 4;
                sendNewBattle();
                showMenuSearch();
                break;

            case 304:
                // Same flow as 302 but with newBattle 16.
                newBattle = 16;
                menuChooseAct = 5;
                showMenuChoose();
                break;



            // Sponsors

            case 400: // возврат в главное меню
                hiddenMenuSponsors();
                showMenuMain();
                break;

            // Restart

            case 500: // возврат в главное меню
                hiddenMenuRestart();
                showMenuMain();
                break;

            case 501:
                hiddenMenuRestart();
                // Clearing idBase makes code 102 take the new-game path. The form opens without
                // the size dropdown.
                bases[nomBase].idBase = 0;
                showBaseNameForm(false);
                break;

            // BaseInfo

            case 600: // вернуться в базы
                hiddenMenuBaseInfo();
                showMenuBases();
                break;

            // Soldiers

            case 700:
                // While the chooser is open, the back button does nothing.
                if (menuChoose.activeSelf)
                {
                }
                else
                {
                    hiddenMenuSoldiers();
                    showMenuBases();
                }
                break;

            case 701: // выбор солдата
                if (!menuChoose.activeSelf)
                {
                    try
                    {
                        // The pressed row's object name holds the soldier index. A name that is
                        // not a number falls back to soldier 0. Only FormatException is caught.
                        nomSoldier = short.Parse(EventSystem.current.currentSelectedGameObject.name);
                    }
                    catch (FormatException)
                    {
                        nomSoldier = 0;
                    }

                    // oldStateMenu records which list was open, 7 for the soldier list and any
                    // other value for the helicopter list. Code 1500 uses it to return there at
                    // the saved scroll position.
                    oldStateMenu = stateMenu;
                    if (oldStateMenu == 7)
                    {
                        menuSoldiersScrollPos = menuSoldiersScroll.verticalNormalizedPosition;
                        hiddenMenuSoldiers();
                    }
                    else
                    {
                        menuHelicopterScrollPos = menuHelicopterScroll.verticalNormalizedPosition;
                        hiddenMenuHelicopter();
                    }
                    showMenuSoldier();
                }
                break;

            // Choose

            case 710:
                // The picked item's object name must parse as a ushort. It becomes soldierSetArm,
                // which the branch for menuChooseAct reads. At the end, the chooser is closed for
                // every branch that breaks.
                soldierSetArm = ushort.Parse(EventSystem.current.currentSelectedGameObject.name);
                switch (menuChooseAct)
                {
                    case 0: // выбери щит
                        // A shield is sent only when it differs from the one already set.
                        if (soldierSetArm != soldiers[nomSoldier].shield) sendSetShield();
                        break;

                    case 1:
                        // Value 100 is the soldier-list entry; any other value is a helicopter
                        // index.
                        if (soldierSetArm == 100)
                        {
                            hiddenMenuBases();
                            menuSoldiersScroll.verticalNormalizedPosition = 1f;
                            showMenuSoldiers();
                        }
                        else
                        {
                            nomHelicopter = soldierSetArm;
                            hiddenMenuBases();
                            menuHelicopterScroll.verticalNormalizedPosition = 1f;
                            showMenuHelicopter();
                        }
                        break;

                    case 2:
                        // List 2 holds the battle actions, numbered 0 to 4, and the name is parsed
                        // again as short t. Entries 0 and 1 are the two fire modes and become
                        // tipFire.
                        t = short.Parse(EventSystem.current.currentSelectedGameObject.name);
                        switch (t)
                        {
                            case 0: // быстрый огонь
                            case 1: // точный огонь
                                // The weapon type is the low six bits of the high byte of hand
                                // slot 0. Types 11 and 12 have their own handling; every other
                                // type aims with a ray.
                                switch (soldierBattle[nomSoldier].arm[0] >> 8 & 0x3f)
                                {
                                    default:
                                        tipFire = t;
                                        // The shooter's own collider is switched off so the line
                                        // and ray tests do not hit it, and is switched back on
                                        // afterwards.
                                        soldierBattle[nomSoldier].GO.GetComponent<Collider>().enabled = false;
                                        // The ray is drawn only when nothing lies between the body
                                        // and the weapon point GOArmX[nomArm]. Otherwise the fire
                                        // panel opens with no ray, and code 1705 then does not
                                        // fire.
                                        if (!Physics.Linecast(soldierBattle[nomSoldier].GO.transform.position, soldierBattle[nomSoldier].GOArmX[nomArm].transform.position))
                                        {
                                            // The direction is the yaw: eulerAngles.y is in
                                            // degrees, and dividing by radDeg converts it for
                                            // Math.Sin and Math.Cos. Example: yaw 90 gives (1, 0,
                                            // 0). The ray reaches at most 300 units.
                                            Physics.Raycast(
                                                soldierBattle[nomSoldier].GOArmX[nomArm].transform.position,
                                                new Vector3((float)Math.Sin(soldierBattle[nomSoldier].GO.transform.eulerAngles.y / radDeg), 0,
                                                    (float)Math.Cos(soldierBattle[nomSoldier].GO.transform.eulerAngles.y / radDeg)),
                                                out hit, 300);
                                            rayShotPoint = hit.point;
                                            // The ray width scales with the camera's field of view
                                            // against a 10 degree reference (Math.PI / 18).
                                            // Example: at 10 degrees it is 0.025; at 30 degrees it
                                            // is 0.025 * 0.5 / 0.1736, about 0.072.
                                            rayShot = showRay(soldierBattle[nomSoldier].GOArmX[nomArm].transform.position, rayShotPoint,
                                                0.025f * (float)(Math.Sin(camera1.fieldOfView / radDeg) / Math.Sin(Math.PI / 18)), matRedRay);
                                        }
                                        soldierBattle[nomSoldier].GO.GetComponent<Collider>().enabled = true;
                                        // The fire panel now waits for code 1705 to fire or code
                                        // 1700 to cancel.
                                        menuInBattleFire.SetActive(true);
                                        hiddenMenuInBattle();
                                        // Tutorial steps 8 and 19 only clear handIs. Step 13 shows
                                        // a hint, moves to the next step and redraws the hand.
                                        if (helpI != 0) // во время обучения
                                        {
                                            if (helpI == 8 || helpI == 19)
                                            {
                                                handIs = false;
                                            }
                                            else if (helpI == 13)
                                            {
                                                showMessage(constString[146], 0, 0);
                                                helpI++;
                                                setHand();
                                            }
                                        }
                                        break;

                                    case 11:
                                        // Type 11 opens the fire panel without a ray, but only
                                        // with enough time for timeArm[nomArm]. Code 1705 then
                                        // takes its own branch for type 11.
                                        if (soldierBattle[nomSoldier].time >= timeArm[nomArm])
                                        {
                                            menuInBattleFire.SetActive(true);
                                            tipFire = t;
                                            hiddenMenuInBattle();
                                        }
                                        else
                                        {
                                            showMenuInBattle();
                                            showMessage(constString[8], 0, 0); // Not enough moves!
                                        }
                                        break;

                                    case 12:
                                        // The top two bits of arm[0] (arm >> 14) lower the cost
                                        // and the count. Example: level 2 needs time 48 - 16 = 32
                                        // and gives kolFire 20 - 8 - 1 = 11; level 0 needs 48 and
                                        // gives 19.
                                        if (soldierBattle[nomSoldier].time >= 48 - 8 * (soldierBattle[nomSoldier].arm[0] >> 14))
                                        {
                                            kolFire = (short)(20 - 4 * (soldierBattle[nomSoldier].arm[0] >> 14) - 1);

                                            setAnim(soldierBattle[nomSoldier], 2);

                                            // The animation runs at double speed here; type 11 in
                                            // code 1705 uses speed 1.
                                            soldierBattle[nomSoldier].animator.speed = 2f;

                                            // The ray starts 0.4 above the soldier and points
                                            // forward. Only a hit closer than 1 unit can be a
                                            // target.
                                            Physics.Raycast(
                                                soldierBattle[nomSoldier].GO.transform.position + 0.4f * Vector3.up,
                                                new Vector3((float)Math.Sin(soldierBattle[nomSoldier].GO.transform.eulerAngles.y / radDeg), 0,
                                                    (float)Math.Cos(soldierBattle[nomSoldier].GO.transform.eulerAngles.y / radDeg)),
                                                out hit, 300);
                                            if (hit.distance < 1f)
                                            {
                                                try
                                                {
                                                    dismantleObject = hit.collider.gameObject;
                                                    nomDismantleObject = short.Parse(hit.collider.name);
                                                    // An accepted target has a numeric name from 100 to
                                                    // 999, and buildings2[name - 100].tip must be 19 or
                                                    // 20. Anything else gives -1.
                                                    if (nomDismantleObject < 100 || nomDismantleObject >= 1000)
                                                    {
                                                        nomDismantleObject = -1;
                                                    }
                                                    else 
                                                    if (bases[nomBase].buildings2[nomDismantleObject - 100].tip < 19 || bases[nomBase].buildings2[nomDismantleObject - 100].tip > 20)
                                                    {
                                                        nomDismantleObject = -1;
                                                    }
                                                }
                                                catch (FormatException)
                                                {
                                                    // When the collider's name is not a number, the
                                                    // parent's name is parsed instead, with no range
                                                    // check; if that fails too the result is -1.
                                                    try
                                                    {
                                                        nomDismantleObject = short.Parse(hit.transform.parent.name);
                                                    }
                                                    catch (FormatException)
                                                    {
                                                        nomDismantleObject = -1;
                                                    }
                                                }
                                            }
                                            else
                                            {
                                                nomDismantleObject = -1;
                                            }
                                            hiddenMenuInBattle();
                                            stateMenu0 |= P_BUSY;
                                        }
                                        else
                                        {
                                            showMenuInBattle();
                                            showMessage(constString[8], 0, 0); // Not enough moves!
                                        }
                                        break;
                                }
                                break;

                            case 2: // бросок
                                // In the tutorial the throw entry returns early. That skips the
                                // hiddenMenuChoose at the end, so the chooser stays open.
                                if (helpI != 0) // во время обучения
                                {
                                    // The throw entry does nothing during the tutorial.
                                    return;
                                }
                                // Outside the tutorial the throw is confirmed with action 15.
                                showMessage(constString[133], 0, 15);
                                break;

                            case 3: // перезарядка
                                // Reload is allowed outside the tutorial and at steps 5, 11 and
                                // 17. Backpack slots 3-11 are searched for an item whose high byte
                                // is one more than the weapon's. Example: weapon high byte 0x41
                                // looks for 0x42.
                                if (helpI == 0 || helpI == 5 || helpI == 11 || helpI == 17)
                                {
                                    for (i = 3; i < 12; i++)
                                        if ((soldierBattle[nomSoldier].arm[0] >> 8) + 1 == soldierBattle[nomSoldier].arm[i] >> 8)
                                        {
                                            if (soldierBattle[nomSoldier].time >= 20)
                                            {
                                                // Reloading costs 20 time. A zero low byte reloads
                                                // at once; otherwise a message with action 16 asks
                                                // first. When no matching item is found, nothing
                                                // happens.
                                                if ((soldierBattle[nomSoldier].arm[0] & 0xff) == 0)
                                                {
                                                    sendBattleRecharge();
                                                    stateMenu0 |= P_BUSY;
                                                }
                                                else
                                                {
                                                    showMessage(constString[134], 0, 16);
                                                }
                                            }
                                            else
                                            {
                                                showMessage(constString[8], 0, 0); // Not enough moves!
                                            }
                                            // Leaves the slot loop after the first matching item.
                                            break;
                                        }
                                }
                                else
                                {
                                    // Other tutorial steps return early, so the chooser stays
                                    // open.
                                    return;
                                }
                                break;

                            case 4:
                                // Entry 4 swaps this chooser for list 3 outside the tutorial. Both
                                // ways return so the closing call at the end does not hide the
                                // list.
                                if (helpI == 0)
                                {
                                    hiddenMenuChoose();
                                    menuChooseAct = 3;
                                    showMenuChoose();
                                }
                                return;
                        }
                        break;

                    case 3:
                        // Using an item costs at least 24 time. Values 0-2 are hand slots and swap
                        // the weapon; values 3 and above are backpack slots, whose item type
                        // decides what happens.
                        if (soldierBattle[nomSoldier].time >= 24)
                        {
                            if (soldierSetArm < 3) // если переключаем оружие
                            {
                                sendBattleChange();
                            }
                            else
                            {
                                // Type 23 only shows a note. Types 32 and 63 ask with actions 13
                                // and 14.
                                switch (soldierBattle[nomSoldier].arm[soldierSetArm] >> 8 & 0x3f)
                                {
                                    case 23:
                                        showMessage(constString[106], 0, 0);
                                        break;

                                    case 24: // дымовая шашка
                                        // Counts the 16 smoke slots in use (time not 0). Bit 128
                                        // of time splits them by side: during TURN_HUMAN_BATTLE
                                        // slots with the bit clear count, otherwise slots with it
                                        // set.
                                        t1 = 0;
                                        for(i = 0; i < 16; i++)
                                        {
                                            if (smoke[i].time != 0)
                                            {
                                                if (state != TURN_HUMAN_BATTLE && (smoke[i].time & 128) != 0)
                                                {
                                                    t1++;
                                                }
                                                else
                                                if (state == TURN_HUMAN_BATTLE && (smoke[i].time & 128) == 0)
                                                {
                                                    t1++;
                                                }
                                            }
                                        }
                                        // A new smoke is allowed while fewer than 8 are active for
                                        // the current side; it is confirmed with action 5.
                                        if (t1 < 8)
                                        {
                                            showMessage(constString[9], 0, 5);
                                        }
                                        else
                                        {
                                            showMessage(constString[10], 0, 0);
                                        }
                                        break;

                                    case 32:
                                        showMessage(constString[128], 0, 13);
                                        break;

                                    case 63:
                                        showMessage(constString[129], 0, 14);
                                        break;
                                }
                            }
                        }
                        else
                        {
                            showMessage(constString[8], 0, 0); // Not enough moves!
                        }
                        break;

                    case 4: // взять объект
                        // Picking up costs 36 time. tt is the type of the ground item picked in
                        // list 4. The listed types go to hand slots 0-2, the second list to
                        // backpack slots 3-11, and type 31 to hand slots 1-2 only.
                        tt = (uint)(ground[soldierSetArm].arm >> 8 & 0x3f);
                        if (soldierBattle[nomSoldier].time < 36)
                        {
                            showMessage(constString[8], 0, 0); // Not enough moves!
                        }
                        else
                        {
                            switch (tt)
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
                                case 55:
                                    // i stops at the first empty hand slot; 3 means all are full.
                                    for (i = 0; i < 3; i++)
                                    {
                                        if (soldierBattle[nomSoldier].arm[i] == 0) break;
                                    }
                                    if (i >= 3)
                                    {
                                        showMessage(constString[11], 0, 0);
                                    }
                                    else
                                    {
                                        sendBattleTake();

                                        // The item is copied before the ground list is compacted
                                        // below, because compaction overwrites index
                                        // soldierSetArm.
                                        soldierBattle[nomSoldier].arm[i] = ground[soldierSetArm].arm;

                                        Destroy(groundGO[soldierSetArm]);

                                        countGround--;

                                        // Removes the picked item and shifts the rest down one, so
                                        // the ground list stays packed; the freed last entry is
                                        // cleared and given an object of its own.
                                        for (i = soldierSetArm; i < countGround; i++)
                                        {
                                            ground[i] = ground[i + 1];
                                            groundGO[i] = groundGO[i + 1];
                                        }

                                        groundGO[i] = null;
                                        ground[i] = new Ground();
                                    }
                                    break;

                                case 2:
                                case 4:
                                case 6:
                                case 8:
                                case 10:
                                case 16:
                                case 18:
                                case 20:
                                case 22:
                                case 23:
                                case 24:
                                case 32:
                                case 34:
                                case 36:
                                case 38:
                                case 40:
                                case 42:
                                case 44:
                                case 52:
                                case 54:
                                case 56:
                                case 63:
                                    // Same packing as the first group, but into the first empty
                                    // backpack slot. Example: countGround 5, pick 1: the count
                                    // drops to 4, entries 2-4 move to 1-3, and index 4 is cleared.
                                    for (i = 3; i < 12; i++)
                                    {
                                        if (soldierBattle[nomSoldier].arm[i] == 0) break;
                                    }
                                    if (i >= 12)
                                    {
                                        showMessage(constString[11], 0, 0);
                                    }
                                    else
                                    {
                                        sendBattleTake();

                                        soldierBattle[nomSoldier].arm[i] = ground[soldierSetArm].arm;

                                        countGround--;

                                        for (i = soldierSetArm; i < countGround; i++)
                                        {
                                            ground[i] = ground[i + 1];
                                            groundGO[i] = groundGO[i + 1];
                                        }

                                        groundGO[i] = null;
                                        ground[i] = new Ground();
                                    }
                                    break;

                                case 31:
                                    // Only one type-31 item may be held in slots 1-2. A second one
                                    // is refused with a message before any free slot is looked
                                    // for.
                                    for (i = 1; i < 3; i++)
                                    {
                                        if ((soldierBattle[nomSoldier].arm[i] >> 8 & 0x3f) == 31) break;
                                    }
                                    if (i < 3)
                                    {
                                        showMessage(constString[138], 0, 0);
                                    }
                                    else
                                    {
                                        for (i = 1; i < 3; i++)
                                        {
                                            if (soldierBattle[nomSoldier].arm[i] == 0) break;
                                        }
                                        if (i >= 3)
                                        {
                                            showMessage(constString[11], 0, 0);
                                        }
                                        else
                                        {
                                            sendBattleTake();

                                            soldierBattle[nomSoldier].arm[i] = ground[soldierSetArm].arm;

                                            // The low byte of the item says whose body it is: 128
                                            // or more searches soldierBattle, below 128
                                            // soldierAlien. The match compares idSoldier & 127
                                            // with arm & 127.
                                            if ((ground[soldierSetArm].arm & 0xff) >= 128)
                                            {
                                                for (j = 0; j < maxSoldierBase; j++)
                                                {
                                                    if (soldierBattle[j].idBase == 0) continue;
                                                    if ((soldierBattle[j].idSoldier & 127) == (ground[soldierSetArm].arm & 127))
                                                    {
                                                        // The carried body's object is parented to the
                                                        // carrier at local zero and deactivated, so it moves
                                                        // with the carrier but is not drawn.
                                                        soldierBattle[j].GO.transform.SetParent(soldierBattle[nomSoldier].GO.transform, false);

                                                        soldierBattle[j].GO.transform.localPosition = Vector3.zero;

                                                        soldierBattle[j].GO.SetActive(false);

                                                        break;
                                                    }
                                                }
                                                // j reaches maxSoldierBase only when no body
                                                // matched. That case is only logged, and the pickup
                                                // still goes ahead.
                                                if (j >= maxSoldierBase)
                                                {
                                                    Debug.Log("Not take soldier");
                                                }
                                            }
                                            else
                                            {
                                                for (j = 0; j < maxSoldierBase; j++)
                                                {
                                                    if (soldierAlien[j].idBase == 0) continue;
                                                    if ((soldierAlien[j].idSoldier & 127) == (ground[soldierSetArm].arm & 127))
                                                    {
                                                        soldierAlien[j].GO.transform.SetParent(soldierBattle[nomSoldier].GO.transform, false);

                                                        soldierAlien[j].GO.transform.localPosition = Vector3.zero;

                                                        soldierAlien[j].GO.SetActive(false);

                                                        break;
                                                    }
                                                }
                                                if (j >= maxSoldierBase)
                                                {
                                                    Debug.Log("Not take alien");
                                                }
                                            }

                                            countGround--;

                                            for (i = soldierSetArm; i < countGround; i++)
                                            {
                                                ground[i] = ground[i + 1];
                                                groundGO[i] = groundGO[i + 1];
                                            }

                                            groundGO[i] = null;
                                            ground[i] = new Ground();
                                        }
                                    }
                                    break;
                            }
                        }
                        break;

                    case 5:
                        // soldierSetArm here is base * 3 + helicopter slot. Example: 7 gives base
                        // 2, slot 1.
                        helBase = soldierSetArm / 3; // индекс базы

                        // tt starts at 2 to the power of (level - 1), with the level in the top
                        // two bits of the helicopter's tip. Example: level 3 gives 4 and level 1
                        // gives 1; level 0 gives 0.5, which the cast makes 0.
                        tt = (uint)Math.Pow(2, (helicopters[helBase].tip[soldierSetArm % 3] >> 14) - 1);
                        // Each tank on this helicopter raises the need: 1 for a track type, 2 for
                        // a side type. Other shields add nothing.
                        for (i = 0; i < maxSoldiers; i++)
                            if (soldiers[i].idBase == bases[helBase].idBase && 
                                soldiers[i].nomerHelicopter == soldierSetArm % 3)
                            {
                                switch (soldiers[i].shield & 0x3f)
                                {
                                    case BASE_TANK_0_TRACK:
                                    case BASE_TANK_2_TRACK:
                                    case BASE_TANK_4_TRACK:
                                        tt += 1;
                                        break;
                                    case BASE_TANK_0_SIDE:
                                    case BASE_TANK_2_SIDE:
                                    case BASE_TANK_4_SIDE:
                                        tt += 2;
                                        break;
                                }
                            }

                        // The base store must hold an item with high byte 31 whose count is at
                        // least tt. Example: level 2 (2) with one side tank aboard needs a count
                        // of 4.
                        for (i = 0; i < bases[helBase].countStore; i++)
                        {
                            if (bases[helBase].store[i].arm >> 8 == 31 && bases[helBase].store[i].count >= tt)
                            {
                                break;
                            }
                        }
                        if (i < bases[helBase].countStore)
                        {
                            // With enough stock, stateMenu 3 closes the battle menu and sends the
                            // newBattle set by 302 or 304. stateMenu 10 sends newBattle 42.
                            switch (stateMenu)
                            {
                                case 3:
                                    hiddenMenuBattle();
                                    sendNewBattle();
                                    break;
                                case 10:
                                    newBattle = 42;
                                    sendNewBattle();
                                    break;
                            }
                        }
                        else
                        {
                            // Without enough stock, a search in stateMenu 10 is still ended with
                            // chooseSearchBase -1 and newBattle 42, then the main menu and a
                            // message appear.
                            hiddenMenuBattle();
                            if (stateMenu == 10)
                            {
                                chooseSearchBase = -1;
                                newBattle = 42;
                                sendNewBattle();
                            }
                            showMenuMain();
                            showMessage(constString[12], 0, 0);
                        }
                        break;

                    case 6:
                        hiddenMenuResearch();
                        sendNewResearch();
                        break;

                    case 7:
                        // List 7 picks a production item and moves to list 13 for its
                        // confirmation. The return keeps the shared closing call from hiding the
                        // new list.
                        hiddenMenuChoose();
                        menuChooseAct = 13;
                        showMenuChoose();
                        return;

                    case 8:
                        hiddenMenuBases();
                        showMenuTransfer();
                        break;

                    case 9:
                        // List 9 stores the search base and moves to the helicopter list 5,
                        // returning for the same reason.
                        chooseSearchBase = soldierSetArm;
                        hiddenMenuChoose();
                        menuChooseAct = 5;
                        showMenuChoose();
                        return;

                    case 10: // выбери медкомплект
                        // List 10 stores the chosen medkit slot and moves to the patient list 11.
                        nomMediKit = soldierSetArm;
                        hiddenMenuChoose();
                        menuChooseAct = 11;
                        showMenuChoose();
                        return;

                    case 11: // выбери кого лечить
                        // Treating oneself (value 0) costs 10 time; treating another costs 20.
                        // With too little time, the chooser closes and the method returns.
                        actMediKit = soldierSetArm;
                        if (actMediKit == 0)
                        {
                            if (soldierBattle[nomSoldier].time < 10)
                            {
                                hiddenMenuChoose();
                                showMessage(constString[8], 0, 0); // Not enough moves!
                                return;
                            }
                        }
                        else
                        {
                            if (soldierBattle[nomSoldier].time < 20)
                            {
                                hiddenMenuChoose();
                                showMessage(constString[8], 0, 0); // Not enough moves!
                                return;
                            }
                        }
                        kol = 0;
                        // Ground positions are kept in hundredths, so they are divided by 100 and
                        // checked against a squared distance of 2. Example: soldier at (3.0, 1.0),
                        // item at posX 420, posZ 150: 1.44 + 0.25 = 1.69, in range.
                        for (i = 0; i < countGround; i++)
                        {
                            if (Math.Pow(soldierBattle[nomSoldier].GO.transform.position.x - ground[i].posX / 100f, 2) +
                                Math.Pow(soldierBattle[nomSoldier].GO.transform.position.z - ground[i].posZ / 100f, 2) <= 2)
                            {
                                tt = (uint)(ground[i].arm >> 8 & 0x3f);
                                if (tt == 31)
                                {
                                    // The state bits TURN_HUMAN_BATTLE and TURN_ALIEN_BATTLE decide
                                    // whether bodies with a low byte under 128 or those of 128 or
                                    // more count as patients.
                                    if (
                                        (ground[i].arm & 0xff) < 128 && (state & (TURN_HUMAN_BATTLE | TURN_ALIEN_BATTLE)) != 0 ||
                                        (ground[i].arm & 0xff) >= 128 && (state & (TURN_HUMAN_BATTLE | TURN_ALIEN_BATTLE)) == 0
                                    ) {
                                        nomSoldierMedi = (ushort)i;
                                        kol++;
                                    }
                                }
                            }
                        }
                        // With exactly one body in reach it is treated at once. With none or
                        // several, list 12 lets the player pick.
                        if (kol == 1)
                        {
                            // Turns the ground index into a soldierBattle index by matching
                            // idSoldier & 255 with the item's low seven bits. Without a match,
                            // nomSoldierMedi keeps the ground index.
                            for (j = 0; j < maxSoldierBase; j++) if ((soldierBattle[j].idSoldier & 255) == (ground[nomSoldierMedi].arm & 127))
                                {
                                    nomSoldierMedi = (ushort)j;
                                    break;
                                }
                            sendBattleMediKit();
                        }
                        else
                        {
                            hiddenMenuChoose();
                            menuChooseAct = 12;
                            showMenuChoose();
                            return;
                        }
                        break;

                    case 12:
                        nomSoldierMedi = soldierSetArm;
                        sendBattleMediKit();
                        break;

                    case 13:
                        // The bits above the low six of soldierSetArm give the level shown as m1,
                        // m2 and so on. Example: 70 is item 6 at m2. The price is half of count
                        // times unit price. Action 8 confirms.
                        showMessage(
                            countProduct[soldierSetArm & 0x3f] + "x " +
                            nameArm[soldierSetArm & 0x3f] + " " +
                            "m" + (1 + (soldierSetArm >> 6)) + "\r\n\r\n" +
                            constString[17] + // Price:
                            countProduct[soldierSetArm & 0x3f] * priceArm[soldierSetArm & 0x3f] / 2,
                        0, 8);
                        break;

                    case 14:
                        // Saves the scroll of the category list, which code 106 restores, and
                        // stores the category for list 15.
                        menuinfo1ScrollPos = menuChooseScroll.verticalNormalizedPosition;
                        menuinfo1 = soldierSetArm;
                        hiddenMenuChoose();
                        menuChooseAct = 15;
                        showMenuChoose();
                        return;

                    case 15:
                        menuinfo2ScrollPos = menuChooseScroll.verticalNormalizedPosition;
                        // Categories 0-4 each fill the info header and text from their own name
                        // table and menuInfoData row. Category 4 also appends one line per
                        // researched level.
                        switch (menuinfo1)
                        {
                            case 0:
                                menuInfoHeader.text = nameTipBase[soldierSetArm] + " " + constString[119];
                                menuInfoText.text = menuInfoData[0][soldierSetArm];
                                break;
                            case 1:
                                menuInfoHeader.text = nameOblect[soldierSetArm];
                                menuInfoText.text = menuInfoData[1][soldierSetArm];
                                break;
                            case 2:
                                menuInfoHeader.text = nameHelicopter[soldierSetArm];
                                menuInfoText.text = menuInfoData[2][soldierSetArm];
                                break;
                            case 3:
                                menuInfoHeader.text = menuInfo2Battles[soldierSetArm];
                                menuInfoText.text = menuInfoData[3][soldierSetArm];
                                break;
                            case 4:
                                // Item 31 takes its header from constString[83] instead of
                                // nameArm.
                                if(soldierSetArm != 31)
                                {
                                    menuInfoHeader.text = nameArm[soldierSetArm];
                                }
                                else
                                {
                                    menuInfoHeader.text = constString[83];
                                }
                                menuInfoText.text = menuInfoData[4][soldierSetArm];
                                // Each known level adds a line, using bits 1, 2, 4 and 8 of
                                // technology[item - 1] for m1 to m4. The loop stops at the first
                                // missing bit, so a gap hides all later levels.
                                switch(soldierSetArm)
                                {
                                    case 1:
                                    case 3:
                                    case 5:
                                    case 7:
                                    case 9:
                                    case 11:
                                    case 15:
                                    case 17:
                                    case 19:
                                    case 21:
                                    case 27:
                                    case 29:
                                    case 33:
                                    case 35:
                                    case 37:
                                    case 39:
                                    case 41:
                                    case 43:
                                    case 47:
                                    case 49:
                                    case 51:
                                    case 53:
                                    case 55:
                                    case 59:
                                    case 61:
                                    switch (soldierSetArm)
                                    {
                                        case 1:
                                            ff = 45; break;
                                        case 3:
                                            ff = 69; break;
                                        case 5:
                                            ff = 69; break;
                                        case 7:
                                            ff = 90; break;
                                        case 9:
                                            ff = 360; break;
                                        case 11:
                                            ff = 69; break;
                                        case 15:
                                            ff = 360; break;
                                        case 17:
                                            ff = 45; break;
                                        case 19:
                                            ff = 69; break;
                                        case 21:
                                            ff = 69; break;
                                        case 27:
                                            ff = 180; break;
                                        case 29:
                                            ff = 720; break;
                                        case 33:
                                            ff = 30; break;
                                        case 35:
                                            ff = 48; break;
                                        case 37:
                                            ff = 48; break;
                                        case 39:
                                            ff = 60; break;
                                        case 41:
                                            ff = 240; break;
                                        case 43:
                                            ff = 240; break;
                                        case 47:
                                            ff = 180; break;
                                        case 49:
                                            ff = 720; break;
                                        case 51:
                                            ff = 30; break;
                                        case 53:
                                            ff = 48; break;
                                        case 55:
                                            ff = 48; break;
                                        case 59:
                                            ff = 120; break;
                                        case 61:
                                            ff = 480; break;
                                        default:
                                            ff = 0; break;
                                    }
                                    // Each level multiplies the value by 1.5877 and shows it
                                    // rounded. Example: item 1 starts at 45 and shows 45, 71, 113,
                                    // 180.
                                    j = 1;
                                    k = 1;
                                    
                                    while(j < 16)
                                    {
                                        if((technology[soldierSetArm - 1] & j) == 0) break;
                                        menuInfoText.text += "      m" + k + "  " + Math.Round(ff) + "\n";
                                        ff = ff*1.5877f;
                                        j <<= 1;
                                        k++;
                                    }
                                    break;

                                    // Дальность
                                    case 13:
                                    case 14:
                                    case 25:
                                    case 26:
                                    case 45:
                                    case 46:
                                    case 57:
                                    case 58:
                                        // These items grow by 1.4423 per level and show two
                                        // decimals. Example: item 13 shows 1.5, 2.16, 3.12, 4.5.
                                        switch (soldierSetArm)
                                        {
                                            case 13:
                                                ff = 1.5f; break;
                                            case 14:
                                                ff = 6; break;
                                            case 25:
                                                ff = 24; break;
                                            case 26:
                                                ff = 96; break;
                                            case 45:
                                                ff = 24; break;
                                            case 46:
                                                ff = 96; break;
                                            case 57:
                                                ff = 24; break;
                                            case 58:
                                                ff = 96; break;
                                            default:
                                                ff = 0; break;
                                        }
                                        j = 1;
                                        k = 1;   
                                        while (j < 16)
                                        {
                                            if ((technology[soldierSetArm - 1] & j) == 0) break;
                                            menuInfoText.text += "      m" + k + "  " + (Math.Round(ff * 100) / 100) + "\n";
                                            ff = ff * 1.4423f;
                                            j <<= 1;
                                            k++;
                                        }
                                        break;

                                    case 23:
                                        // Type 23 lists +10 per level (m2 shows +20). Type 24
                                        // shows the level number. Types 32 and 63 use steps of 25
                                        // and 15.
                                        j = 1;
                                        k = 1;
                                        while (j < 16)
                                        {
                                            if ((technology[soldierSetArm - 1] & j) == 0) break;
                                            menuInfoText.text += "      m" + k + "  +" + 10 * k + "\n";
                                            j <<= 1;
                                            k++;
                                        }
                                        break;

                                    case 24:
                                        j = 1;
                                        k = 1;
                                        while (j < 16)
                                        {
                                            if ((technology[soldierSetArm - 1] & j) == 0) break;
                                            menuInfoText.text += "      m" + k + "  " + k + "\n";
                                            j <<= 1;
                                            k++;
                                        }
                                        break;

                                    case 32:
                                        j = 1;
                                        k = 1;
                                        while (j < 16)
                                        {
                                            if ((technology[soldierSetArm - 1] & j) == 0) break;
                                            menuInfoText.text += "      m" + k + "  +" + 25 * k + "\n";
                                            j <<= 1;
                                            k++;
                                        }
                                        break;
                                    case 63:
                                        j = 1;
                                        k = 1;
                                        while (j < 16)
                                        {
                                            if ((technology[soldierSetArm - 1] & j) == 0) break;
                                            menuInfoText.text += "      m" + k + "  +" + 15 * k + "\n";
                                            j <<= 1;
                                            k++;
                                        }
                                        break;

                                }
                                break;
                        }
                        // The previous info texture is destroyed before a new one is made, so each
                        // view holds one texture. LoadImage replaces the 2x2 placeholder size.
                        Destroy(menuInfoImage.texture);
                        Texture2D tex = new Texture2D(2, 2);
                        // Looks first for an image named by category and item under known/. Such
                        // an image is shown at half its size, for example 400x300 as 200x150.
                        TextAsset asset = Resources.Load("known/" + menuinfo1 + "_" + soldierSetArm) as TextAsset;
                        if (asset != null)
                        {
                            tex.LoadImage(asset.bytes);  //Load the imagedata into the texture (size is set automatically)
                            menuInfoImage.texture = tex;
                            menuInfoLayoutElement.minWidth = tex.width / 2;
                            menuInfoLayoutElement.minHeight = tex.height / 2;
                        }
                        else
                        {
                            // A language-specific image, with lang as suffix, is scaled to width
                            // 756 keeping its aspect. Example: 1512x1000 becomes 756x500.
                            asset = Resources.Load("known/" + menuinfo1 + "_" + soldierSetArm + "." + lang) as TextAsset;
                            if (asset != null)
                            {
                                tex.LoadImage(asset.bytes);  //Load the imagedata into the texture (size is set automatically)
                                menuInfoImage.texture = tex;
                                menuInfoLayoutElement.minWidth = 756;
                                menuInfoLayoutElement.minHeight = 756 * tex.height / tex.width;
                            }
                            else
                            {
                                // With no image, the new texture is destroyed and the layout
                                // minimum goes to 0.
                                Destroy(tex);
                                menuInfoLayoutElement.minWidth = 0;
                                menuInfoLayoutElement.minHeight = 0;
                            }
                        }
                        // The info page replaces the chooser; code 2300 brings the chooser back at
                        // menuinfo2ScrollPos.
                        hiddenMenuMain();
                        showMenuInfo();
                        break;

                    case 16:
                        // List 16 is opened by codes 1504/1507 for hand slot 1 or 2. The picked
                        // value shifted right by one is the slot: 2 and 3 give slot 1, 4 and 5
                        // give slot 2. Even values move the weapon to the hand, odd values to the
                        // store.
                        switch (soldierSetArm)
                        {
                            case 2:
                            case 4:
                                soldierSetArm >>= 1;
                                sendSoldierToHand();
                                break;
                            case 3:
                            case 5:
                                soldierSetArm >>= 1;
                                kol = 0;
                                // For the listed types, i is the type one above the weapon's high
                                // byte, and every backpack item of that type is counted. The store
                                // must then fit the weapon plus those items.
                                i = (soldiers[nomSoldier].arm[soldierSetArm] >> 8) + 1;
                                switch (i)
                                {
                                    case 34:
                                    case 36:
                                    case 38:
                                    case 40:
                                    case 42:
                                    case 44:
                                    case 2:
                                    case 4:
                                    case 6:
                                    case 8:
                                    case 10:
                                    case 16:
                                    case 18:
                                    case 20:
                                    case 22:
                                    case 52:
                                    case 54:
                                    case 56:
                                        for (j = 3; j < 12; j++)
                                        {
                                            if (soldiers[nomSoldier].arm[j] >> 8 == i)
                                            {
                                                kol++;
                                            }
                                        }
                                        break;
                                }
                                // Example: a weapon with high byte 3 and two backpack items with
                                // high byte 4 asks for space for one weapon code and two of code
                                // weapon + 256.
                                kol = countingStore(new ushort[] { 
                                    soldiers[nomSoldier].arm[soldierSetArm],
                                    (ushort)(soldiers[nomSoldier].arm[soldierSetArm] + (1 << 8))
                                    }, new ushort[] { 1, (ushort)kol }, nomBase);
                                if (kol > bases[nomBase].countStores * 64)
                                {
                                    showMessage(constString[13], 0, 0);
                                }
                                else
                                {
                                    sendSoldierToStore();
                                }
                                break;
                        }
                        break;
                }
                // Common close for every branch that ended with break. Branches that open another
                // list return before this line.
                hiddenMenuChoose();
                break;

            // Build

            case 800:
                // stateMenu 8 leaves the build menu. Otherwise something is being placed, and a
                // message with action 27 asks to cancel it.
                if (stateMenu == 8)
                {
                    hiddenMenuBuild();
                    showMenuBases();
                    hiddenMenuCam();
                }
                else
                {
                    showMessage(constString[160], 0, 27);
                }
                break;

            case 801:
            case 802:
            case 803:
            case 804:
            case 805:
            case 806:
            case 807:
            case 808:
            case 809:
            case 810:
            case 811:
            case 812:
            case 813:
            case 814:
            case 815:
            case 816:
            case 817:
            case 818:
            case 819:
            case 820:
            case 821:
                // The object type is nomButton - 800, so 801 to 821 give 1 to 21. Funds are
                // checked first.
                tipBuildObject = (byte)(nomButton - 800);
                if (priceBuild[tipBuildObject] > funds)
                {
                    showMessage(constString[0], 0, 0); // Insufficient funds
                    break;
                }
                // Types 1-7 count against buildBase and types 8 and above against build2Base, each
                // indexed by base tip - 1. Example: tip 2 with 5 buildings and buildBase[1] = 6
                // allows one more.
                if (tipBuildObject < 8)
                {
                    if (bases[nomBase].countBuildings + 1 > buildBase[bases[nomBase].tip - 1])
                    {
                        showMessage(constString[14] + buildBase[bases[nomBase].tip - 1] + constString[15], 0, 0);
                        break;
                    }
                }
                else
                {
                    if (bases[nomBase].countBuildings2 + 1 > build2Base[bases[nomBase].tip - 1])
                    {
                        showMessage(constString[14] + build2Base[bases[nomBase].tip - 1] + constString[15], 0, 0);
                        break;
                    }
                }
                // Types up to 8 show name, places, price and the readyBuild and price2Build
                // values. Higher types pass tipBuildObject - 8 as the second argument instead of a
                // name; type 18 adds one more line.
                if (tipBuildObject <= 8)
                {
                    showMessage(nameOblect[tipBuildObject] + "\r\n" +
                        "\r\n" + constString[16] + placesBuild[tipBuildObject] +
                        "\r\n" + constString[17] + priceBuild[tipBuildObject] + // Price:
                        "\r\n" + constString[18] + readyBuild[tipBuildObject] + constString[19] + price2Build[tipBuildObject], 
                        0, 0);
                }
                else
                {
                    if (tipBuildObject != 18)
                    {
                        showMessage("\r\n\r\n" + 
                            "\r\n" + constString[17] + priceBuild[tipBuildObject] + // Price:
                            "\r\n" + constString[18] + readyBuild[tipBuildObject] + constString[19] + price2Build[tipBuildObject],
                            tipBuildObject - 8, 0);
                    }
                    else
                    {
                        showMessage("\r\n\r\n" +
                            "\r\n" + constString[17] + priceBuild[tipBuildObject] + // Price:
                            "\r\n" + constString[18] + readyBuild[tipBuildObject] + constString[19] + price2Build[tipBuildObject] + 
                            "\r\n" + constString[20],
                            tipBuildObject - 8, 0);
                    }
                }
                // The object to place appears after the message; code 830 puts it down and code
                // 831 turns it.
                showBuildObject();
                break;

            case 830: // OK
                // Placement is accepted only when buildObjectTrigger is not positive and the object
                // lies strictly inside ±baseSize on both axes.
                if (buildObjectTrigger <= 0)
                {
                    if (Math.Abs(buildObject.transform.position.x) < baseSize[bases[nomBase].tip - 1])
                    {
                        if (Math.Abs(buildObject.transform.position.z) < baseSize[bases[nomBase].tip - 1])
                        {
                            putBuildObject();
                            hiddenMenuCam();
                        }
                    }
                }
                break;

            case 831: // Rot
                // Each press turns the object 90 degrees about the vertical axis.
                buildObject.transform.Rotate(0, 90, 0);
                break;

            // Research

            case 900: // Ready
                // Any row with an unsent change (dCount not 0) leads to a message with action 21,
                // which can undo it. Without changes, the menu just closes.
                for(i = 0; i < bases[nomBase].countResearch; i++)
                {
                    if (bases[nomBase].research[i].dCount != 0) break;
                }
                if (i < bases[nomBase].countResearch)
                {
                    showMessage(constString[160], 0, 21);
                }
                else
                {
                    hiddenMenuResearch();
                    showMenuBases();
                }
                break;

            case 901:
                // kol is the total of all research counts plus the one about to be added. Labs
                // hold 10 each, and each unit needs a scientist. Example: 2 labs, 12 scientists
                // and counts 5 and 4 give kol 10, which fits.
                kol = 1;
                for(i = 0; i < bases[nomBase].countResearch; i++)
                {
                    kol += bases[nomBase].research[i].count;
                }
                if (bases[nomBase].countLaboratories * 10 - kol < 0)
                {
                    showMessage(constString[21], 0, 0);
                    break;
                }
                if (bases[nomBase].countScientists - kol < 0) 
                {
                    showMessage(constString[22], 0, 0);
                    break;
                }
                menuChooseAct = 6;
                showMenuChoose();
                break;

            case 902: // +1
            case 904:
            case 906:
            case 908:
                kol = 1;
                for(i = 0; i < bases[nomBase].countResearch; i++)
                {
                    kol += bases[nomBase].research[i].count;
                }
                if (bases[nomBase].countLaboratories * 10 - kol < 0)
                {
                    showMessage(constString[21], 0, 0);
                    break;
                }
                if (bases[nomBase].countScientists - kol < 0)
                {
                    showMessage(constString[22], 0, 0);
                    break;
                }
                // The row is (nomButton - 902) / 2: 902, 904, 906 and 908 give rows 0 to 3. dCount
                // follows count so that action 21 can undo it.
                bases[nomBase].research[(nomButton - 902) / 2].count++;
                bases[nomBase].research[(nomButton - 902) / 2].dCount++;
                showMenuResearch();
                break;

            case 903: // -1
            case 905:
            case 907:
            case 909:
                // The minus buttons 903-909 map to rows 0-3 the same way, and never take a count
                // below 1.
                if(bases[nomBase].research[(nomButton - 903) / 2].count > 1)
                {
                    bases[nomBase].research[(nomButton - 903) / 2].count--;
                    bases[nomBase].research[(nomButton - 903) / 2].dCount--;
                    showMenuResearch();
                }
                break;

            case 910:  // Set
                hiddenMenuResearch();
                sendSetResearch();
                break;

             // Manufacture

            case 1100:
                // Same unsent-change check as research, with action 22 for the undo.
                for(i = 0; i < bases[nomBase].countProduct; i++)
                {
                    if (bases[nomBase].product[i].dCount != 0) break;
                }
                if (i < bases[nomBase].countProduct)
                {
                    showMessage(constString[160], 0, 22);
                }
                else
                {
                    hiddenMenuManufacture();
                    showMenuBases();
                }
                break;

            case 1101:
                // Same limits as research, with 10 per workshop (countWorks) and one technician
                // per unit.
                kol = 1;
                for(i = 0; i < bases[nomBase].countProduct; i++)
                {
                    kol += bases[nomBase].product[i].count;
                }
                if (bases[nomBase].countWorks * 10 - kol < 0)
                {
                    showMessage(constString[23], 0, 0);
                    break;
                }
                if (bases[nomBase].countTechnicians - kol < 0)
                {
                    showMessage(constString[24], 0, 0);
                    break;
                }
                menuChooseAct = 7;
                showMenuChoose();
                break;

            case 1102: // +1
            case 1104:
            case 1106:
            case 1108:
                kol = 1;
                for(i = 0; i < bases[nomBase].countProduct; i++)
                {
                    kol += bases[nomBase].product[i].count;
                }
                if (bases[nomBase].countWorks * 10 - kol < 0)
                {
                    showMessage(constString[23], 0, 0);
                    break;
                }
                if (bases[nomBase].countTechnicians - kol < 0)
                {
                    showMessage(constString[24], 0, 0);
                    break;
                }
                // The rows are (nomButton - 1102) / 2, so 1102 to 1108 give rows 0 to 3.
                bases[nomBase].product[(nomButton - 1102) / 2].count++;
                bases[nomBase].product[(nomButton - 1102) / 2].dCount++;
                showMenuManufacture();
                break;

            case 1103: // -1
            case 1105:
            case 1107:
            case 1109:
                if(bases[nomBase].product[(nomButton - 1103) / 2].count > 1)
                {
                    bases[nomBase].product[(nomButton - 1103) / 2].count--;
                    bases[nomBase].product[(nomButton - 1103) / 2].dCount--;
                    showMenuManufacture();
                }
                break;

             // Set
            case 1110:
                hiddenMenuManufacture();
                sendSetProduct();
                break;

             // Store

            case 1200:
                hiddenMenuStore();
                showMenuBaseInfo();
                break;

             // Purchase

            case 1300: // Menu
                // The twelve purchase counts are staff in 0-2, helicopters in 3-5 and items in
                // 6-11. Any pending count leads to a message with action 23.
                for (i = 0; i < 12; i++) if(purchaseCount[i] != 0) break;
                if (i < 12)
                {
                    showMessage(constString[160], 0, 23);
                }
                else
                {
                    hiddenMenuPurchase();
                    showMenuBases();
                }
                break;

            case 1301: // Ready
                // The menu closes first; the purchase is sent only when something was picked.
                hiddenMenuPurchase();
                showMenuBases();
                for(i = 0; i < 12; i++) if(purchaseCount[i] != 0) break;
                if (i < 12)
                {
                    sendPurchase();
                }
                break;
			
            case 1302: // персонал +
            case 1304:
            case 1306:
                // kol is staff now, plus pending staff, plus the one added. Rooms hold 4, dining
                // 16 and showers 30 each. Example: 10 staff and 2 pending give 13, so one of each
                // is enough.
                kol = bases[nomBase].countSoldiers + bases[nomBase].countScientists + 
                    bases[nomBase].countTechnicians + purchaseCount[0] +
                    purchaseCount[1] + purchaseCount[2] + 1;
                if (kol > bases[nomBase].countLivings * 4)
                {
                    showMessage(constString[25], 0, 0);
                    break;
                }
                if (kol > bases[nomBase].countDinings * 16)
                {
                    showMessage(constString[26], 0, 0);
                    break;
                }
                if (kol > bases[nomBase].countShowers * 30)
                {
                    showMessage(constString[27], 0, 0);
                    break;
                }
                // The running purchaseSum plus the new price must stay within funds. The price row
                // is (nomButton - 1302) / 2, so 1302 to 1306 give 0 to 2.
                if (purchaseSum + priceMan[(nomButton - 1302) / 2] > funds)
                {
                    showMessage(constString[0], 0, 0); // Insufficient funds
                    break;
                }
                // The caps are checked before adding: soldiers stop at 20, scientists and
                // technicians at 250.
                if (nomButton == 1302 && bases[nomBase].countSoldiers + purchaseCount[0] >= 20)
                {
                    showMessage(constString[28], 0, 0);
                    break;
                }
                if (nomButton == 1304 && bases[nomBase].countScientists + purchaseCount[1] >= 250)
                {
                    showMessage(constString[29], 0, 0);
                    break;
                }
                if (nomButton == 1306 && bases[nomBase].countTechnicians + purchaseCount[2] >= 250)
                {
                    showMessage(constString[30], 0, 0);
                    break;
                }
                purchaseSum += priceMan[(nomButton - 1302) / 2];
                purchaseSumText.text = constString[114] + ": " + purchaseSum;
                purchaseCount[(nomButton - 1302) / 2]++;
                purchaseCountText[(nomButton - 1302) / 2].text = string.Empty + purchaseCount[(nomButton - 1302) / 2];
                break;

            case 1308: // вертолеты +
            case 1310:
            case 1312:
                // Existing helicopters plus pending ones plus this one must fit the helipads. Rows
                // 1308, 1310 and 1312 give prices 0-2 and counts 3-5.
                kol = countingHelicopter(nomBase) + purchaseCount[3] + purchaseCount[4] + purchaseCount[5] + 1;
                if (kol > bases[nomBase].countHelipads)
                {
                    showMessage(constString[31], 0, 0);
                    break;
                }
                if (purchaseSum + priceHelicopter[(nomButton - 1308) / 2] > funds)
                {
                    showMessage(constString[0], 0, 0); // Insufficient funds
                    break;
                }
                purchaseSum += priceHelicopter[(nomButton - 1308) / 2];
                purchaseSumText.text = constString[114] + ": " + purchaseSum;
                purchaseCount[3 + (nomButton - 1308) / 2]++;
                purchaseCountText[3 + (nomButton - 1308) / 2].text = string.Empty + purchaseCount[3 + (nomButton - 1308) / 2];
                break;

            case 1314:
                // The six codes are item types 1, 2, 12, 23, 24 and 31 shifted into the high byte,
                // matching the priceArm indices of 1314-1324. Counts 6, 7 and 8 pair with types 1,
                // 2 and 12, and counts 10, 11 and 9 with 23, 24 and 31. The pressed row's count
                // goes in one higher.
                kol = countingStore(
                    new ushort[] { 256, 512, 3072, 5888, 6144, 7936 }, 
                    new ushort[] { (ushort)(purchaseCount[6] + 1), purchaseCount[7], purchaseCount[8], 
                        purchaseCount[10], purchaseCount[11], purchaseCount[9] }, nomBase);
                if (kol > bases[nomBase].countStores * 64)
                {
                    showMessage(constString[13], 0, 0);
                    break;
                }
                if (purchaseSum + priceArm[1] > funds)
                {
                    showMessage(constString[0], 0, 0); // Insufficient funds
                    break;
                }
                purchaseSum += priceArm[1];
                purchaseSumText.text = constString[114] + ": " + purchaseSum;
                purchaseCount[6]++;
                purchaseCountText[6].text = string.Empty + purchaseCount[6];
                break;

            case 1316:
                // Same check as 1314, with count 7 raised; the later item buttons each raise their
                // own count.
                kol = countingStore(
                    new ushort[] { 256, 512, 3072, 5888, 6144, 7936 }, 
                    new ushort[] { purchaseCount[6], (ushort)(purchaseCount[7] + 1), purchaseCount[8], 
                        purchaseCount[10], purchaseCount[11], purchaseCount[9] }, nomBase);
                if (kol > bases[nomBase].countStores * 64)
                {
                    showMessage(constString[13], 0, 0);
                    break;
                }
                if (purchaseSum + priceArm[2] > funds)
                {
                    showMessage(constString[0], 0, 0); // Insufficient funds
                    break;
                }
                purchaseSum += priceArm[2];
                purchaseSumText.text = constString[114] + ": " + purchaseSum;
                purchaseCount[7]++;
                purchaseCountText[7].text = string.Empty + purchaseCount[7];
                break;

            case 1318:
                kol = countingStore(
                    new ushort[] { 256, 512, 3072, 5888, 6144, 7936 }, 
                    new ushort[] { purchaseCount[6], purchaseCount[7], 
                        (ushort)(purchaseCount[8] + 1), purchaseCount[10], purchaseCount[11], purchaseCount[9] }, nomBase);
                if (kol > bases[nomBase].countStores * 64)
                {
                    showMessage(constString[13], 0, 0);
                    break;
                }
                if (purchaseSum + priceArm[12] > funds)
                {
                    showMessage(constString[0], 0, 0); // Insufficient funds
                    break;
                }
                purchaseSum += priceArm[12];
                purchaseSumText.text = constString[114] + ": " + purchaseSum;
                purchaseCount[8]++;
                purchaseCountText[8].text = string.Empty + purchaseCount[8];
                break;

            case 1320:
                kol = countingStore(
                    new ushort[] { 256, 512, 3072, 5888, 6144, 7936 }, 
                    new ushort[] { purchaseCount[6], purchaseCount[7], purchaseCount[8], purchaseCount[10], 
                        purchaseCount[11], (ushort)(purchaseCount[9] + 1) }, nomBase);
                if (kol > bases[nomBase].countStores * 64)
                {
                    showMessage(constString[13], 0, 0);
                    break;
                }
                if (purchaseSum + priceArm[31] > funds)
                {
                    showMessage(constString[0], 0, 0); // Insufficient funds
                    break;
                }
                purchaseSum += priceArm[31];
                purchaseSumText.text = constString[114] + ": " + purchaseSum;
                purchaseCount[9]++;
                purchaseCountText[9].text = string.Empty + purchaseCount[9];
                break;

            case 1322:
                kol = countingStore(
                    new ushort[] { 256, 512, 3072, 5888, 6144, 7936 }, 
                    new ushort[] { purchaseCount[6], purchaseCount[7], purchaseCount[8], 
                        (ushort)(purchaseCount[10] + 1), purchaseCount[11], purchaseCount[9] }, nomBase);
                if (kol > bases[nomBase].countStores * 64)
                {
                    showMessage(constString[13], 0, 0);
                    break;
                }
                if (purchaseSum + priceArm[23] > funds)
                {
                    showMessage(constString[0], 0, 0); // Insufficient funds
                    break;
                }
                purchaseSum += priceArm[23];
                purchaseSumText.text = constString[114] + ": " + purchaseSum;
                purchaseCount[10]++;
                purchaseCountText[10].text = string.Empty + purchaseCount[10];
                break;

            case 1324:
                kol = countingStore(
                    new ushort[] { 256, 512, 3072, 5888, 6144, 7936 }, 
                    new ushort[] { purchaseCount[6], purchaseCount[7], purchaseCount[8], purchaseCount[10], 
                        (ushort)(purchaseCount[11] + 1), purchaseCount[9] }, nomBase);
                if (kol > bases[nomBase].countStores * 64)
                {
                    showMessage(constString[13], 0, 0);
                    break;
                }
                if (purchaseSum + priceArm[24] > funds)
                {
                    showMessage(constString[0], 0, 0); // Insufficient funds
                    break;
                }
                purchaseSum += priceArm[24];
                purchaseSumText.text = constString[114] + ": " + purchaseSum;
                purchaseCount[11]++;
                purchaseCountText[11].text = string.Empty + purchaseCount[11];
                break;

            case 1303: // персонал -
            case 1305:
            case 1307:
                // Minus undoes one staff purchase and refunds its price from the running sum. It
                // does nothing at zero.
                if (purchaseCount[(nomButton - 1303) / 2] > 0)
                {
                    purchaseSum -= priceMan[(nomButton - 1303) / 2];
                    purchaseSumText.text = constString[114] + ": " + purchaseSum;
                    purchaseCount[(nomButton - 1303) / 2]--;
                    purchaseCountText[(nomButton - 1303) / 2].text = string.Empty + purchaseCount[(nomButton - 1303) / 2];
                }
                break;

            case 1309: // вертолеты -
            case 1311:
            case 1313:
                // Helicopter minus maps 1309 to 1313 to price rows 0-2 and counts 3-5.
                if (purchaseCount[3 + (nomButton - 1309) / 2] > 0)
                {
                    purchaseSum -= priceHelicopter[(nomButton - 1309) / 2];
                    purchaseSumText.text = constString[114] + ": " + purchaseSum;
                    purchaseCount[3 + (nomButton - 1309) / 2]--;
                    purchaseCountText[3 + (nomButton - 1309) / 2].text = string.Empty + purchaseCount[3 + (nomButton - 1309) / 2];
                }
                break;

            case 1315:
                // Each item minus button reverses its plus button's count and price, and does
                // nothing at zero.
                if (purchaseCount[6] > 0)
                {
                    purchaseSum -= priceArm[1];
                    purchaseSumText.text = constString[114] + ": " + purchaseSum;
                    purchaseCount[6]--;
                    purchaseCountText[6].text = string.Empty + purchaseCount[6];
                }
                break;

            case 1317:
                if (purchaseCount[7] > 0)
                {
                    purchaseSum -= priceArm[2];
                    purchaseSumText.text = constString[114] + ": " + purchaseSum;
                    purchaseCount[7]--;
                    purchaseCountText[7].text = string.Empty + purchaseCount[7];
                }
                break;

            case 1319:
                if (purchaseCount[8] > 0)
                {
                    purchaseSum -= priceArm[12];
                    purchaseSumText.text = constString[114] + ": " + purchaseSum;
                    purchaseCount[8]--;
                    purchaseCountText[8].text = string.Empty + purchaseCount[8];
                }
                break;

            case 1321:
                if (purchaseCount[9] > 0)
                {
                    purchaseSum -= priceArm[31];
                    purchaseSumText.text = constString[114] + ": " + purchaseSum;
                    purchaseCount[9]--;
                    purchaseCountText[9].text = string.Empty + purchaseCount[9];
                }
                break;

            case 1323:
                if (purchaseCount[10] > 0)
                {
                    purchaseSum -= priceArm[23];
                    purchaseSumText.text = constString[114] + ": " + purchaseSum;
                    purchaseCount[10]--;
                    purchaseCountText[10].text = string.Empty + purchaseCount[10];
                }
                break;

            case 1325:
                if (purchaseCount[11] > 0)
                {
                    purchaseSum -= priceArm[24];
                    purchaseSumText.text = constString[114] + ": " + purchaseSum;
                    purchaseCount[11]--;
                    purchaseCountText[11].text = string.Empty + purchaseCount[11];
                }
                break;

                // Sell

            case 1400:
                // The sell list has 89 rows. Any row marked for sale leads to a message with
                // action 24.
                for(i = 0; i < 89; i++)
                {
                    if (sellCountSell[i] > 0) break;
                }
                if (i < 89)
                {
                    showMessage(constString[160], 0, 24);
                }
                else
                {
                    hiddenMenuSell();
                    showMenuBases();
                }
                break;

            case 1401: // Продать
                // Sends only when something is marked, but closes the menu in both cases.
                for (i = 0; i < 89; i++)
                {
                    if (sellCountSell[i] > 0) break;
                }
                if (i < 89)
                {
                    sendSell();
                }
                hiddenMenuSell();
                showMenuBases();
                break;

            case 1402: // Артикул + продать
                try
                {
                    // The row index comes from the pressed object's name; a name that is not a
                    // number is ignored.
                    i = short.Parse(EventSystem.current.currentSelectedGameObject.name);
                }
                catch (FormatException)
                {
                    break;
                }
                if (sellCount[i] > 0)
                {
                    // The row's object name packs a category in the high 16 bits and an index in
                    // the low 16. Category 3 rows are refused while a soldier of this base has
                    // nomerHelicopter equal to that index.
                    tt = (uint)int.Parse(menuSellItems[i].name);
                    if (tt >> 16 == 3)
                    {
                        for (j = 0; j < maxSoldiers; j++)
                        {
                            if (soldiers[j].idBase == bases[nomBase].idBase && soldiers[j].nomerHelicopter == (tt & 0xffff))
                            {
                                showMessage(constString[32], 0, 0);
                                break;
                            }
                        }
                        // j below maxSoldiers means the loop found such a soldier, so the row is
                        // left as it was.
                        if (j < maxSoldiers) break;
                    }
                    // One unit moves from the available count to the sell count, and both labels
                    // are updated through their child objects.
                    sellCount[i]--;
                    menuSellItems[i].transform.Find("SellCount").gameObject.GetComponent<Text>().text = string.Empty + sellCount[i];
                    sellCountSell[i]++;
                    menuSellItems[i].transform.Find("SellCountSell").gameObject.GetComponent<Text>().text = string.Empty + sellCountSell[i];

                    sellSum += sellPrice[i];
                    sellSumText.text = constString[115] + ": " + sellSum;
                }
                break;

            case 1403: // Артикул - продать
                try
                {
                    i = short.Parse(EventSystem.current.currentSelectedGameObject.name);
                }
                catch (FormatException)
                {
                    break;
                }
                // Moves one unit back from sell to available and takes its price off the sum.
                if (sellCountSell[i] > 0)
                {
                    sellCount[i]++;
                    menuSellItems[i].transform.Find("SellCount").gameObject.GetComponent<Text>().text = string.Empty + sellCount[i];
                    sellCountSell[i]--;
                    menuSellItems[i].transform.Find("SellCountSell").gameObject.GetComponent<Text>().text = string.Empty + sellCountSell[i];

                    sellSum -= sellPrice[i];
                    sellSumText.text = constString[115] + ": " + sellSum;
                }
                break;

                // Soldier

            case 1500:
                // Returns to the list recorded by code 701 and restores its scroll after showing
                // it.
                hiddenMenuSoldier();
                if (oldStateMenu == 7)
                {
                    showMenuSoldiers();
                    menuSoldiersScroll.verticalNormalizedPosition = menuSoldiersScrollPos;
                }
                else
                {
                    showMenuHelicopter();
                    menuHelicopterScroll.verticalNormalizedPosition = menuHelicopterScrollPos;
                }
                break;

            case 1501:
                // Only 1501 reaches this branch, so the slot is (1501 - 1501) / 3 = 0.
                soldierSetArm = (ushort)((nomButton - 1501) / 3);
                kol = 0;
                i = (soldiers[nomSoldier].arm[soldierSetArm] >> 8) + 1;
                switch (i)
                {
                    case 34:
                    case 36:
                    case 38:
                    case 40:
                    case 42:
                    case 44:
                    case 2:
                    case 4:
                    case 6:
                    case 8:
                    case 10:
                    case 16:
                    case 18:
                    case 20:
                    case 22:
                    case 52:
                    case 54:
                    case 56:
                        for (j = 3; j < 12; j++)
                        {
                            if (soldiers[nomSoldier].arm[j] >> 8 == i)
                            {
                                kol++;
                            }
                        }
                        break;
                }
                // The store must fit the weapon and the items of the type one above it counted in
                // the backpack.
                kol = countingStore(new ushort[] { soldiers[nomSoldier].arm[soldierSetArm], 
                    (ushort)(soldiers[nomSoldier].arm[soldierSetArm] + (1 << 8)) }, new ushort[] { 1, (ushort)kol }, nomBase);
                if (kol > bases[nomBase].countStores * 64)
                {
                    showMessage(constString[13], 0, 0);
                }
                else
                {
                    sendSoldierToStore();
                }
                break;

            case 1504:
            case 1507:
                // 1504 and 1507 give hand slot 1 and 2. List 16 then asks whether to equip or
                // store.
                soldierSetArm = (ushort)((nomButton - 1501) / 3);
                menuChooseAct = 16;
                showMenuChoose();
                break;

            case 1502:
            case 1505:
            case 1508:
                // Needs an empty backpack slot. The slot buttons 1502, 1505 and 1508 give hand
                // slots 0-2, and the wanted type is the one above the weapon (+256). Example:
                // weapon high byte 1 looks for high byte 2 in the store.
                for (i = 3; i < 12; i++)
                {
                    if (soldiers[nomSoldier].arm[i] == 0)
                    {
                        // The first store entry with that high byte is sent with its full code.
                        // With a free slot but no such entry, nothing is sent and no message
                        // appears.
                        soldierSetArm = (ushort)(soldiers[nomSoldier].arm[(nomButton - 1502) / 3] + 256);
                        for (j = 0; j < bases[nomBase].countStore; j++) if (bases[nomBase].store[j].arm >> 8 == soldierSetArm >> 8)
                            {
                                soldierSetArm = bases[nomBase].store[j].arm;
                                sendSoldierFromStore();
                                break;
                            }
                        break;
                    }
                }
                if (i >= 12)
                {
                    showMessage(constString[33], 0, 0);
                }
                break;

            case 1503:
            case 1506:
            case 1509:
                // Returns one backpack item of the type above the weapon to the store, after a
                // space check. soldierSetArm then holds the backpack slot that sendSoldierToStore
                // reads.
                soldierSetArm = (ushort)(soldiers[nomSoldier].arm[(nomButton - 1503) / 3] + 256);
                for (j = 3; j < 12; j++)
                {
                    if (soldiers[nomSoldier].arm[j] >> 8 == soldierSetArm >> 8)
                    {
                        kol = countingStore(new ushort[] { soldierSetArm }, new ushort[] { 1 }, nomBase);
                        if (kol > bases[nomBase].countStores * 64)
                        {
                            showMessage(constString[13], 0, 0);
                        }
                        else
                        {
                            soldierSetArm = (ushort)j;
                            sendSoldierToStore();
                        }
                        break;
                    }
                }
                break;

            case 1510:
                try
                {
                    // The store row's name is the item code. The item is taken only into a free
                    // hand slot; with all three full, a message appears.
                    soldierSetArm = ushort.Parse(EventSystem.current.currentSelectedGameObject.name);
                }
                catch (FormatException)
                {
                    break;
                }
                for (i = 0; i < 3; i++) if (soldiers[nomSoldier].arm[i] == 0)
                    {
                        sendSoldierFromStore();
                        break;
                    }
                if (i >= 3)
                {
                    showMessage(constString[33], 0, 0);
                }
                break;

            case 1511: // следующий солдат
                for (i = 0; i < maxSoldiers; i++)
                {
                    // Wraps through indices 0-103 and stops at the next infantry soldier (shield
                    // type under BASE_ROBOT_1) of this base with ready 0. After 104 steps with no
                    // match it is back where it started.
                    nomSoldier++;
                    if (nomSoldier >= maxSoldiers) nomSoldier = 0;
                    if(oldStateMenu == 22 && soldiers[nomSoldier].nomerHelicopter != nomHelicopter) continue;
                    if ((soldiers[nomSoldier].shield & 0x3f) < BASE_ROBOT_1 && soldiers[nomSoldier].idBase == bases[nomBase].idBase &&
                        soldiers[nomSoldier].ready == 0)
                        break;
                }
                hiddenMenuSoldier();
                showMenuSoldier();
                break;

            case 1512: // предыдущий солдат
                for (i = 0; i < maxSoldiers; i++)
                {
                    nomSoldier--;
                    // Stepping back wraps from 0 to maxSoldiers - 1, with the same match rules as
                    // the next-soldier button.
                    if (nomSoldier < 0) nomSoldier = maxSoldiers - 1;
                    if(oldStateMenu == 22 && soldiers[nomSoldier].nomerHelicopter != nomHelicopter) continue;
                    if ((soldiers[nomSoldier].shield & 0x3f) < BASE_ROBOT_1 && soldiers[nomSoldier].idBase == bases[nomBase].idBase &&
                        soldiers[nomSoldier].ready == 0)
                        break;
                }
                hiddenMenuSoldier();
                showMenuSoldier();
                break;

            case 1513:
                // Each hospital takes two wounded. Example: one hospital lets treatment be offered
                // while fewer than 2 are wounded. The name comes from the high and low bytes of
                // idSoldier, and action 3 confirms.
                kol = countingWounded();
                if (kol < bases[nomBase].countHospitals * 2)
                {
                    showMessage(constString[34] + names[soldiers[nomSoldier].idSoldier >> 8] + " " +
                        familes[soldiers[nomSoldier].idSoldier & 0xff] + constString[35], 0, 3);
                }
                else
                {
                    showMessage(constString[36], 0, 0);
                }
                break;

            case 1514:
                if (!menuChoose.activeSelf)
                {
                    // Opens the shield list, list 0, unless the chooser is already open.
                    menuChooseAct = 0;
                    showMenuChoose();
                }
                break;

            case 1520:
            case 1521:
            case 1522:
            case 1523:
            case 1524:
            case 1525:
            case 1526:
            case 1527:
                // The code is (level << 6) + 23 with level = nomButton - 1520, which matches the
                // store's high byte. Example: 1522 gives 151, type 23 at level 2. An empty
                // backpack slot is needed.
                for (i = 3; i < 12; i++)
                {
                    if (soldiers[nomSoldier].arm[i] == 0)
                    {
                        soldierSetArm = (ushort)(((nomButton - 1520) << 6) + 23);
                        for (j = 0; j < bases[nomBase].countStore; j++) if (bases[nomBase].store[j].arm >> 8 == soldierSetArm)
                            {
                                soldierSetArm = bases[nomBase].store[j].arm;
                                sendSoldierFromStore();
                                break;
                            }
                        break;
                    }
                }
                if (i >= 12)
                {
                    showMessage(constString[33], 0, 0);
                }
                break;

            case 1530:
            case 1531:
            case 1532:
            case 1533:
            case 1534:
            case 1535:
            case 1536:
            case 1537:
                // An item of that code whose low byte is 10 goes back to the store at once.
                // Otherwise the first item of the code is offered through a message with action 7
                // that shows its low byte.
                soldierSetArm = (ushort)(((nomButton - 1530) << 6) + 23);
                for (i = 3; i < 12; i++)
                {
                    if ((soldiers[nomSoldier].arm[i] & 0xff) == 10 && soldiers[nomSoldier].arm[i] >> 8 == soldierSetArm)
                    {
                        kol = countingStore(new ushort[] { soldierSetArm }, new ushort[] { 1 }, nomBase);
                        if (kol > bases[nomBase].countStores * 64)
                        {
                            showMessage(constString[13], 0, 0);
                        }
                        else
                        {
                            soldierSetArm = (ushort)i;
                            sendSoldierToStore();
                        }
                        break;
                    }
                }
                // i reaches 12 only when no item had low byte 10, so the second search runs.
                if (i >= 12)
                {
                    for (i = 3; i < 12; i++)
                    {
                        if (soldiers[nomSoldier].arm[i] >> 8 == soldierSetArm)
                        {
                            kol = countingStore(new ushort[] { soldierSetArm }, new ushort[] { 1 }, nomBase);
                            if (kol > bases[nomBase].countStores * 64)
                            {
                                showMessage(constString[13], 0, 0);
                            }
                            else
                            {
                                soldierSetArm = (ushort)i;
                                showMessage(constString[37] + (soldiers[nomSoldier].arm[i] & 0xff) + " " + constString[38], 0, 7);
                            }
                            break;
                        }
                    }
                }
                break;

            case 1540:
            case 1541:
            case 1542:
            case 1543:
            case 1544:
            case 1545:
            case 1546:
            case 1547:
                // Same as 1520-1527 for type 24, with (level << 6) + 24.
                for (i = 3; i < 12; i++)
                {
                    if (soldiers[nomSoldier].arm[i] == 0)
                    {
                        soldierSetArm = (ushort)(((nomButton - 1540) << 6) + 24);
                        for (j = 0; j < bases[nomBase].countStore; j++) if (bases[nomBase].store[j].arm >> 8 == soldierSetArm)
                            {
                                soldierSetArm = bases[nomBase].store[j].arm;
                                sendSoldierFromStore();
                                break;
                            }
                        break;
                    }
                }
                if (i >= 12)
                {
                    showMessage(constString[33], 0, 0);
                }
                break;

            case 1550:
            case 1551:
            case 1552:
            case 1553:
            case 1554:
            case 1555:
            case 1556:
            case 1557:
                // Type 24 items go back to the store with no low-byte check or confirmation.
                soldierSetArm = (ushort)(((nomButton - 1550) << 6) + 24);
                for (i = 3; i < 12; i++)
                {
                    if (soldiers[nomSoldier].arm[i] >> 8 == soldierSetArm)
                    {
                        kol = countingStore(new ushort[] { soldierSetArm }, new ushort[] { 1 }, nomBase);
                        if (kol > bases[nomBase].countStores * 64)
                        {
                            showMessage(constString[13], 0, 0);
                        }
                        else
                        {
                            soldierSetArm = (ushort)i;
                            sendSoldierToStore();
                        }
                        break;
                    }
                }
                break;

                // Transfer

            case 1600:
                // Same pending check as sell, using transfer counts and action 25.
                for (i = 0; i < 89; i++)
                {
                    if (transferCountTransfer[i] > 0) break;
                }
                if (i < 89)
                {
                    showMessage(constString[160], 0, 25);
                }
                else
                {
                    hiddenMenuTransfer();
                    showMenuBases();
                }
                break;

            case 1601: // Перенести
                // Sends only when something is marked, then closes.
                for (i = 0; i < 89; i++)
                {
                    if (transferCountTransfer[i] > 0) break;
                }
                if (i < 89)
                {
                    sendTransfer();
                }
                hiddenMenuTransfer();
                showMenuBases();
                break;

            case 1602: // Артикул + перенести
                try
                {
                    i = short.Parse(EventSystem.current.currentSelectedGameObject.name);
                }
                catch (FormatException)
                {
                    break;
                }
                // soldierSetArm holds the target base index from chooser list 8, so each check
                // reads bases[soldierSetArm].
                if (transferCount[i] > 0)
                {
                    // fits turns true only when the row's category check passes. A failed check
                    // shows its message and breaks out of the inner switch only, so fits stays
                    // false and nothing moves.
                    fits = false;
                    try
                    {
                        tt = (uint)int.Parse(menuTransferItems[i].name);
                        switch (tt >> 16)
                        {
                            case 0:
                            case 1:
                            case 2:
                                // Staff (categories 0-2): the target base's staff, plus pending
                                // staff, plus one must fit rooms (4), dining (16) and showers
                                // (30), with the same 20 and 250 caps as purchase.
                                kol = bases[soldierSetArm].countSoldiers + 
                                    bases[soldierSetArm].countScientists + bases[soldierSetArm].countTechnicians + 1;
                                kol1 = 0;
                                kol2 = 0;
                                kol3 = 0;
                                for (j = 0; j < 89; j++) if (transferCountTransfer[j] > 0)
                                    {
                                        t1 = (short)(int.Parse(menuTransferItems[j].name) >> 16);
                                        if (t1 == 0)
                                        {
                                            kol1 += transferCountTransfer[j];
                                        }
                                        else if (t1 == 1)
                                        {
                                            kol2 = transferCountTransfer[j];
                                        }
                                        else if (t1 == 2)
                                        {
                                            kol3 = transferCountTransfer[j];
                                        }
                                    }
                                kol += kol1 + kol2 + kol3;
                                if (kol > bases[soldierSetArm].countLivings * 4)
                                {
                                    showMessage(constString[25], 0, 0);
                                    break;
                                }
                                if (kol > bases[soldierSetArm].countDinings * 16)
                                {
                                    showMessage(constString[26], 0, 0);
                                    break;
                                }
                                if (kol > bases[soldierSetArm].countShowers * 30)
                                {
                                    showMessage(constString[27], 0, 0);
                                    break;
                                }
                                if (tt >> 16 == 0 && bases[soldierSetArm].countSoldiers + kol1 >= 20)
                                {
                                    showMessage(constString[28], 0, 0);
                                    break;
                                }
                                if (tt >> 16 == 1 && bases[soldierSetArm].countScientists + kol2 >= 250)
                                {
                                    showMessage(constString[29], 0, 0);
                                    break;
                                }
                                if (tt >> 16 == 2 && bases[soldierSetArm].countTechnicians + kol3 >= 250)
                                {
                                    showMessage(constString[30], 0, 0);
                                    break;
                                }
                                fits = true;
                                break;

                            case 3:
                                // A helicopter row is refused while a soldier of this base has
                                // nomerHelicopter equal to its index. Otherwise the target
                                // helipads must fit its helicopters, plus pending ones, plus one.
                                for (j = 0; j < maxSoldiers; j++)
                                    if (soldiers[j].idBase == bases[nomBase].idBase && soldiers[j].nomerHelicopter == (tt & 0xffff)) break;
                                if (j < maxSoldiers)
                                {
                                    showMessage(constString[32], 0, 0);
                                    break;
                                }
                                kol = countingHelicopter(soldierSetArm) + 1;
                                for (j = 0; j < 89; j++) if (transferCountTransfer[j] > 0)
                                    {
                                        t1 = (short)(int.Parse(menuTransferItems[j].name) >> 16);
                                        if (t1 == 3)
                                        {
                                            kol += transferCountTransfer[j];
                                        }
                                    }
                                if (kol > bases[soldierSetArm].countHelipads)
                                {
                                    showMessage(constString[31], 0, 0);
                                    break;
                                }
                                fits = true;
                                break;

                            case 4:
                                // Items (category 4): first counts the category-4 rows that are
                                // pending or pressed, to size the arrays.
                                kol1 = 0;
                                for (j = 0; j < 89; j++)
                                    if (transferCountTransfer[j] > 0 || j == i)
                                    {
                                        t1 = (short)(int.Parse(menuTransferItems[j].name) >> 16);
                                        if (t1 == 4)
                                        {
                                            kol1++;
                                        }
                                    }
                                arm = new ushort[kol1];
                                armt = new ushort[kol1];
                                kol2 = 0;
                                for (j = 0; j < 89; j++)
                                    if (transferCountTransfer[j] > 0 || j == i)
                                    {
                                        t1 = (short)(int.Parse(menuTransferItems[j].name) >> 16);
                                        if (t1 == 4)
                                        {
                                            // The row's low 16 bits index the source store, which
                                            // gives the item code. The pressed row counts one more
                                            // than its pending amount.
                                            arm[kol2] = bases[nomBase].store[(ushort)int.Parse(menuTransferItems[j].name)].arm;
                                            armt[kol2] = transferCountTransfer[j];
                                            if (j == i)
                                            {
                                                armt[kol2]++;
                                            }
                                            kol2++;
                                        }
                                    }
                                // The whole pending set plus this unit must fit the target base's
                                // stores.
                                kol = countingStore(arm, armt, soldierSetArm);
                                if (kol > bases[soldierSetArm].countStores * 64)
                                {
                                    showMessage(constString[13], 0, 0);
                                    break;
                                }
                                fits = true;
                                break;
                        }
                    }
                    catch (FormatException)
                    {
                        // A row name that is not a number stops the press with no change.
                        break;
                    }
                    // The running cost must stay within funds. A row is moved only when its
                    // category check set fits (the target base has room).
                    if (transferSum + transferPrice[i] > funds)
                    {
                        showMessage(constString[0], 0, 0); // Insufficient funds
                        break;
                    }
                    // The funds check runs before the fits test; only when both pass does one unit
                    // move to the transfer count and its price go on the sum.
                    if (fits)
                    {
                        transferCount[i]--;
                        menuTransferItems[i].transform.Find("TransferCount").gameObject.GetComponent<Text>().text = string.Empty + transferCount[i];
                        transferCountTransfer[i]++;
                        menuTransferItems[i].transform.Find("TransferCountTransfer").gameObject.GetComponent<Text>().text = string.Empty + transferCountTransfer[i];

                        transferSum += transferPrice[i];
                        transferSumText.text = constString[116] + ": " + transferSum;
                    }
                }
                break;

            case 1603: // Артикул - перенести
                try
                {
                    i = short.Parse(EventSystem.current.currentSelectedGameObject.name);
                }
                catch (FormatException)
                {
                    break;
                }
                // Moves one unit back and takes its price off the transfer sum.
                if (transferCountTransfer[i] > 0)
                {
                    transferCount[i]++;
                    menuTransferItems[i].transform.Find("TransferCount").gameObject.GetComponent<Text>().text = string.Empty + transferCount[i];
                    transferCountTransfer[i]--;
                    menuTransferItems[i].transform.Find("TransferCountTransfer").gameObject.GetComponent<Text>().text = string.Empty + transferCountTransfer[i];

                    transferSum -= transferPrice[i];
                    transferSumText.text = constString[116] + ": " + transferSum;
                }
                break;

            // Battle

            case 1700:
                // Cancels aiming: the fire panel closes, the aim ray is removed and the battle
                // menu returns.
                menuInBattleFire.SetActive(false);
                Destroy(rayShot);
                rayShot = null;
                showMenuInBattle();
                break;

            case 1701:
                // Allowed outside the tutorial and at steps 4, 7, 10, 12, 16 and 18. It also needs
                // no open chooser or fire panel, stateMenu0 at 0, and a selected soldier.
                if (helpI == 0 || helpI == 4 || helpI == 7 || helpI == 10 || helpI == 12 || helpI == 16 || helpI == 18)
                    if (!menuChoose.activeSelf && !menuInBattleFire.activeSelf && stateMenu0 == 0 && nomSoldier >= 0)
                    {
                        // An infantry soldier gets the action list 2; in the tutorial this step
                        // also moves helpI on.
                        if ((soldierBattle[nomSoldier].shield & 0x3f) < BASE_ROBOT_1)
                        {
                            menuChooseAct = 2;
                            showMenuChoose();
                            if (helpI > 0)
                            {
                                helpI++;
                            }
                            setHand();
                        }
                        else
                        {
                            // Any other unit aims at once in fire mode 0, with the same collider,
                            // line and ray steps as list 2.
                            tipFire = 0;
                            soldierBattle[nomSoldier].GO.GetComponent<Collider>().enabled = false;
                            if (!Physics.Linecast(soldierBattle[nomSoldier].GO.transform.position, soldierBattle[nomSoldier].GOArmX[nomArm].transform.position))
                            {
                                Physics.Raycast(
                                    soldierBattle[nomSoldier].GOArmX[nomArm].transform.position,
                                    new Vector3((float)Math.Sin(soldierBattle[nomSoldier].GO.transform.eulerAngles.y / radDeg), 0,
                                        (float)Math.Cos(soldierBattle[nomSoldier].GO.transform.eulerAngles.y / radDeg)),
                                    out hit, 300);
                                rayShotPoint = hit.point;
                                rayShot = showRay(soldierBattle[nomSoldier].GOArmX[nomArm].transform.position, rayShotPoint,
                                    0.025f * (float)(Math.Sin(camera1.fieldOfView / radDeg) / Math.Sin(Math.PI / 18)), matRedRay);
                            }
                            soldierBattle[nomSoldier].GO.GetComponent<Collider>().enabled = true;
                            menuInBattleFire.SetActive(true);
                            hiddenMenuInBattle();
                        }
                    }
                break;

            case 1702: // следующий солдат
                // Allowed outside the tutorial and at steps 3, 9 and 15, and only when no panel is
                // open and stateMenu0 is 0.
                if (helpI == 0 || helpI == 3 || helpI == 9 || helpI == 15)
                    if (!menuChoose.activeSelf && !menuInBattleFire.activeSelf && stateMenu0 == 0)
                    {
                        nextSoldier();
                    }
                break;

            case 1703:
                if (helpI == 0 && !menuChoose.activeSelf && !menuInBattleFire.activeSelf && stateMenu0 == 0 && nomSoldier >= 0)
                {
                    // The camera is set at fixed offsets from the soldier's x and z and at the
                    // fixed height camMainBattleY.
                    camMain.transform.position = new Vector3(camMainBattleX + soldierBattle[nomSoldier].GO.transform.position.x, 
                        camMainBattleY, camMainBattleZ + soldierBattle[nomSoldier].GO.transform.position.z);
                }
                break;
                
            case 1704: // выход из боя
                // The hand is hidden and the tutorial ends before the checks, even if the exit is
                // then blocked.
                menuHand.SetActive(false);
                helpI = 0;
                if (!menuChoose.activeSelf && !menuInBattleFire.activeSelf && stateMenu0 == 0)
                {
                    // For base tips other than 4, a soldier counts as away when more than 1500
                    // from buildings2[0] on x or z. Example: building at x 2000 and soldier at
                    // 3600 gives 1600. Tip 4 counts soldiers with posX of 10000 or more.
                    if (bases[nomBase].tip != 4)
                    {
                        kol = 0;
                        for (i = 0; i < maxSoldierBase; i++)
                        {
                            if (soldierBattle[i].idBase == 0) continue;
                            if (Math.Abs(soldierBattle[i].posX - bases[nomBase].buildings2[0].posX) > 1500 ||
                                Math.Abs(soldierBattle[i].posZ - bases[nomBase].buildings2[0].posZ) > 1500) kol++;
                        }
                    }
                    else
                    {
                        kol = 0;
                        for (i = 0; i < maxSoldierBase; i++)
                        {
                            if (soldierBattle[i].idBase == 0) continue;
                            if (soldierBattle[i].posX >= 10000) kol++;
                        }
                    }
                    // Either way the exit asks with action 2; only the text differs, naming how
                    // many are away.
                    if (kol > 0)
                    {
                        showMessage(constString[39] + "\n\n" + kol + " " + constString[40], 0, 2);
                    }
                    else
                    {
                        showMessage(constString[41], 0, 2);
                    }
                }
                break;
                
            case 1705: // Огонь
                // Every type except 11 fires a shot. The cost is timeArm[nomArm], raised by half
                // and truncated for fire mode 1. Example: 25 becomes 37.
                if ((soldierBattle[nomSoldier].arm[0] >> 8 & 0x3f) != 11)
                {
                    kol = (int)timeArm[nomArm];
                    if (tipFire > 0) kol = (int)(kol * 1.5f);
                    if (soldierBattle[nomSoldier].time >= kol)
                    {
                        // A shot fires only while an aim ray exists. Without one, the press does
                        // nothing.
                        if (rayShot != null)
                        {
                            menuInBattleFire.SetActive(false);

                            Destroy(rayShot);
                            rayShot = null;

                            // The heading gets random spread: rnd.Next gives from -refArm to
                            // refArm - 1, divided by 1000. Example: refArm 2000 adds -2.0 to 1.999
                            // degrees.
                            ff = soldierBattle[nomSoldier].GO.transform.eulerAngles.y + rnd.Next(-refArm[nomArm], refArm[nomArm]) / 1000f;
                            // Only the first bullet is made and traced here. nomBullet then points
                            // past it.
                            nomBullet = 0;
                            bullet[nomBullet] = new Bullet(proBullet, (byte)(soldierBattle[nomSoldier].arm[0] >> 8 & 0x3f),
                                soldierBattle[nomSoldier].GOArmX[nomArm].transform.position, ff);
                            traceBullet(nomBullet);
                            nomBullet++;

                            audio1.PlayOneShot(clip[2], xVolume[2] * volume / 10);

                            stateMenu0 |= P_FIRE;
                            hiddenMenuInBattle();

                            // kolFire and timeFire are set from the weapon type and fire mode.
                            // Example: types 37, 5, 55 and 21 get 1 and 0 in mode 0, and 5 and 6
                            // in mode 1. Type 60 leaves both unchanged.
                            switch (soldierBattle[nomSoldier].arm[0] >> 8 & 0x3f)
                            {
                                case 60:
                                    break;

                                case 33:
                                case 1:
                                case 51:
                                case 17:
                                    if (tipFire == 0)
                                    {
                                        timeFire = 0;
                                        kolFire = 1;
                                    }
                                    else
                                    {
                                        timeFire = 20;
                                        kolFire = 2;
                                    }
                                    break;

                                case 35:
                                case 41:
                                case 3:
                                case 9:
                                case 53:
                                case 19:
                                    timeFire = 0;
                                    kolFire = 1;
                                    break;

                                case 37:
                                case 5:
                                case 55:
                                case 21:
                                    if (tipFire == 0)
                                    {
                                        timeFire = 0;
                                        kolFire = 1;
                                    }
                                    else
                                    {
                                        timeFire = 6;
                                        kolFire = 5;
                                    }
                                    break;

                                case 39:
                                case 7:
                                    if (tipFire == 0)
                                    {
                                        timeFire = 6;
                                        kolFire = 4;
                                    }
                                    else
                                    {
                                        timeFire = 6;
                                        kolFire = 7;
                                    }
                                    break;

                                case 43:
                                case 15:
                                    timeFire = 6;
                                    kolFire = 3;
                                    break;

                                case 47:
                                case 27:
                                case 59:
                                    timeFire = 6;
                                    kolFire = 7;
                                    break;

                                case 49:
                                case 29:
                                case 61:
                                    timeFire = 6;
                                    kolFire = 4;
                                    break;
                            }
                        }
                    }
                    else
                    {
                        // A message with action -3 closes the fire panel after it is confirmed.
                        showMessage(constString[8], 0, -3); // Not enough moves!
                    }
                }
                else
                {
                    // Type 11 plays animation 2 at normal speed and looks for a target straight
                    // ahead.
                    menuInBattleFire.SetActive(false);

                    setAnim(soldierBattle[nomSoldier], 2);

                    soldierBattle[nomSoldier].animator.speed = 1f;

                    Physics.Raycast(
                        soldierBattle[nomSoldier].GO.transform.position + 0.4f * Vector3.up,
                        new Vector3((float)Math.Sin(soldierBattle[nomSoldier].GO.transform.eulerAngles.y / radDeg), 0,
                            (float)Math.Cos(soldierBattle[nomSoldier].GO.transform.eulerAngles.y / radDeg)),
                        out hit, 300);
                    // The reach here is 1.5. A target needs a numeric name of 1000 or more; lower
                    // numbers and names that are not numbers give -1.
                    if (hit.distance < 1.5f)
                    {
                        try
                        {
                            dismantleObject = hit.collider.gameObject;
                            nomDismantleObject = short.Parse(hit.collider.name);
                            if (nomDismantleObject < 1000)
                            {
                                nomDismantleObject = -1;
                            }
                        }
                        catch (FormatException)
                        {
                            nomDismantleObject = -1;
                        }
                    }
                    else
                    {
                        nomDismantleObject = -1;
                    }
                    stateMenu0 |= P_BUSY;
                }
                break;
                
            case 1706:
                // Ending the turn is allowed outside the tutorial and at step 20. helpI is cleared
                // and the hand redrawn even if the turn is then blocked by an open panel.
                if (helpI == 0 || helpI == 20)
                {
                    helpI = 0;
                    setHand();
                    if (!menuChoose.activeSelf && !menuInBattleFire.activeSelf && stateMenu0 == 0)
                    {
                        sendBattleStep();
                    }
                }
                break;

            case 1707:
                if (!menuChoose.activeSelf && !menuInBattleFire.activeSelf && stateMenu0 == 0)
                {
                    // Opens the item list 3 when no panel is open and stateMenu0 is 0.
                    menuChooseAct = 4;
                    showMenuChoose();
                }
                break;
                
            case 1708: // Medicing
                if (!menuChoose.activeSelf && !menuInBattleFire.activeSelf && stateMenu0 == 0)
                {
                    // Prefers a type-23 item whose low byte is under 10, taking it without asking.
                    for (i = 3; i < 12; i++) if ((soldierBattle[nomSoldier].arm[i] >> 8 & 0x3f) == 23 &&
                            (soldierBattle[nomSoldier].arm[i] & 0xff) < 10)
                        {
                            break;
                        }
                    if (i < 12)
                    {
                        nomMediKit = (ushort)i;
                    }
                    else
                    {
                        // Otherwise the first type-23 item is taken, and the next loop looks for
                        // another type-23 item with a different code. nomMediKit is set only when
                        // a type-23 item exists.
                        for (i = 3; i < 12; i++)
                        {
                            if ((soldierBattle[nomSoldier].arm[i] >> 8 & 0x3f) == 23)
                            {
                                nomMediKit = (ushort)i;
                                break;
                            }
                        }
                        // A different kit means the player chooses through list 10. The break
                        // leaves this case so list 11 is not opened.
                        for (i++; i < 12; i++)
                        {
                            if ((soldierBattle[nomSoldier].arm[i] >> 8 & 0x3f) == 23 && soldierBattle[nomSoldier].arm[nomMediKit] != soldierBattle[nomSoldier].arm[i]) break;
                        }
                        if (i < 12)
                        {
                            menuChooseAct = 10;
                            showMenuChoose();
                            break;
                        }
                    }
                    // With one kind of kit, the patient list 11 opens directly.
                    menuChooseAct = 11;
                    showMenuChoose();
                }
                break;

            case 1710:
                if (helpI == 0 || helpI == 6)
                {
                    try
                    {
                        // The alien index comes from the pressed object's name. At tutorial step 6
                        // only alien 0 is accepted, and the step then advances.
                        i = short.Parse(EventSystem.current.currentSelectedGameObject.name);
                        if (helpI == 0 || i == 0)
                        {
                            camMain.transform.position = new Vector3(camMainBattleX + soldierAlien[i].GO.transform.position.x, 
                                camMainBattleY, camMainBattleZ + soldierAlien[i].GO.transform.position.z);
                            if (helpI != 0)
                            {
                                showMessage(constString[144], 0, 0);
                                helpI++;
                                setHand();
                            }
                        }
                    }
                    catch (FormatException)
                    {
                    }
                }
                break;

            // Result

            case 1800:
                // Leaves the result page and reloads everything, setting stateMenu to 1 directly.
                sendGetAll();
                hiddenMenuResult();
                stateMenu = 1;
                break;

            // Sponsors

            case 1900: // вернуться в главное меню
                hiddenMenuSponsors();
                showMenuMain();
                break;

            case 1901: // Play
                // Asks with action 11, whose confirmation plays an ad.
                showMessage(constString[126], 0, 11);
                break;

            // Options

            case 2000:
                // volume is kept as twice the dropdown index, and flagSpec as the inverse of the
                // toggle. Example: dropdown 3 matches volume 6. Any difference asks with action 20
                // before leaving without saving.
                if (fps == fpsDropdown.value && speedTrace == speedTraceDropdown.value && volume == 2 * volumeDropdown.value &&
                    flagSpec == !GameObject.Find("FlagSpec").GetComponent<Toggle>().isOn)
                {
                    hiddenMenuOptions();
                    showMenuMain();
                }
                else
                {
                    showMessage(constString[160], 0, 20);
                }
                break;

            case 2001: // применить новые настройки
                // The new settings are stored and saved before the main menu opens.
                fps = fpsDropdown.value;
                speedTrace = speedTraceDropdown.value;
                volume = 2 * volumeDropdown.value;
                flagSpec = !GameObject.Find("FlagSpec").GetComponent<Toggle>().isOn;
                hiddenMenuOptions();
                saveOptions();
                showMenuMain();
                // The frame rate is looked up from the fps index.
                Application.targetFrameRate = frameRate[fps];
                break;

            // Search

            case 2100:
                // The search ends with newBattle 49.
                newBattle = 49;
                sendNewBattle();
                hiddenMenuSearch();
                break;

            // Helicopter

            case 2200:
                hiddenMenuHelicopter();
                showMenuBases();
                break;

            case 2203:
                try
                {
                    // The name gives a soldier index, or 1000 plus a store index. A name that is
                    // not a number becomes 0.
                    nomSoldier = short.Parse(EventSystem.current.currentSelectedGameObject.name);
                }
                catch (FormatException)
                {
                    nomSoldier = 0;
                }
                // Indices of 1000 or more are store entries (index + 1000). A soldier already on
                // this helicopter is removed from it (soldierSetArm 100). A vehicle (shield type
                // above 16) goes back to the store, which needs room for it, and a damaged one is
                // confirmed first.
                if (nomSoldier < 1000 && nomHelicopter == soldiers[nomSoldier].nomerHelicopter)
                {
                    soldierSetArm = 100;
                    if ((soldiers[nomSoldier].shield & 0x3f) > BASE_ROBOT_1)
                    {
                        kol = countingStore(new ushort[] { (ushort)(soldiers[nomSoldier].shield << 8) }, new ushort[] { 1 }, nomBase);
                        if (kol > bases[nomBase].countStores * 64)
                        {
                            showMessage(constString[13], 0, 0);
                            break;
                        }
                        if (soldiers[nomSoldier].health != 0)
                        {
                            showMessage(constString[120], 0, 9);
                            break;
                        }
                    }
                }
                else
                {
                    // Counts this helicopter's crew among ready soldiers of the base: kol for
                    // infantry, kol1 for vehicles. The one being added starts in the matching
                    // counter; a store item counts as a vehicle.
                    soldierSetArm = nomHelicopter;
                    if (nomSoldier < 1000)
                    {
                        kol = 1;
                        kol1 = 0;
                    }
                    else
                    {
                        kol = 0;
                        kol1 = 1;
                    }
                    for (i = 0; i < maxSoldiers; i++) if (soldiers[i].idBase == bases[nomBase].idBase &&
                            soldiers[i].ready == 0 && soldiers[i].nomerHelicopter < 100 && soldiers[i].nomerHelicopter == nomHelicopter)
                        {
                            if ((soldiers[i].shield & 0x3f) < BASE_ROBOT_1)
                            {
                                kol++;
                            }
                            else
                            {
                                kol1++;
                            }
                        }
                    // The helicopter level is tip >> 14. Infantry may not exceed
                    // sizeHelicopter[level - 1], and vehicles may not exceed level - 1. Example:
                    // level 2 allows one vehicle.
                    if (kol > sizeHelicopter[(helicopters[nomBase].tip[nomHelicopter] >> 14) - 1] ||
                        kol1 > (helicopters[nomBase].tip[nomHelicopter] >> 14) - 1)
                    {
                        showMessage(constString[42], 0, 0);
                        break;
                    }
                }
                // A soldier is sent by index. A store item passes its code in soldierSetArm2,
                // taken from index nomSoldier - 1000.
                if (nomSoldier < 1000)
                {
                    sendSetHelicopter();
                }
                else
                {
                    soldierSetArm2 = bases[nomBase].store[nomSoldier - 1000].arm;
                    sendSetHelicopter2();
                }
                break;

            // Info

            case 2300:
                // Returns from the info page to the chooser at the scroll saved when list 15 was
                // used.
                hiddenMenuInfo();
                showMenuMain();
                showMenuChoose();
                menuChooseScroll.verticalNormalizedPosition = menuinfo2ScrollPos;
                break;

            // Top

            case 2400: // вернуться в главное меню
                // Closes the top page and returns to the main menu.
                hiddenTopPage();
                showMenuMain();
                break;
        }
    }
}
