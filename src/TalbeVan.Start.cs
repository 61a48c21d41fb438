using System.IO;
using UnityEngine;

public partial class TalbeVan : MonoBehaviour
{
    // What Update needs from the first frame; the rest waits for Start2 so that Loading is drawn first
    void Start()
    {
        dir = Application.persistentDataPath + "/saves";
        Directory.CreateDirectory(dir);
        saveVars = new SaveVars(dir, 4096);
        socketPut = new SaveVars(8192);
        socketGet = new SaveVars(65536);

        camMain = GameObject.Find("Main Camera");
        camera1 = camMain.GetComponent<Camera>();
        audio1 = camMain.GetComponent<AudioSource>();
        camShadow = GameObject.Find("CamShadow");
        mapTextureFrom = Resources.Load("mapTexture") as Texture2D;   // Map icons atlas, 768x448 at least
        screenWidth = Screen.width;
        screenHeight = Screen.height;
        for (int i = 0; i < 64; i++) uvArm[i] = new Rect(i % 8 / 8f, i / 8 / 8f, 1 / 8f, 1 / 8f);

        loadStrings();      // Before anything is hidden: it finds the texts by path
        loadAll();
        loadMessage();
        loadOptions();
        Application.targetFrameRate = frameRate[fps];

        createFPS();
        createLoading();
        createWaitConnect();
        createMessage();

        stateMenu = 1;
        notStarted = -1;    // One fixed step before Start2
    }

    // Called once by FixedUpdate
    void Start2()
    {
        createProto();
        createMenuMain();   // Sets menu and fonMenu for the others
        createMenuBases();
        createMenuBattle();
        createMenuSponsors();
        createMenuRestart();
        createMenuBaseInfo();
        createMenuSoldiers();
        createMenuHelicopter();
        createMenuBuild();
        createMenuResearch();
        createMenuManufacture();
        createMenuStore();
        createMenuPurchase();
        createMenuSell();
        createMenuTransfer();
        createMenuSoldier();
        createMenuSearch();
        createMenuInfo();
        createMenuInBattle();   // Leaves menu shown for the next ones
        createMenuCam();
        createMenuHand();
        createMenuChoose();
        createMenuResult();
        createNicForm();
        createBaseNameForm();
        createWaitAdsPage();
        createTopPage();
        createMenuOptions();    // Hides menu again

        InitRewardBasedVideo();
        InitInterstitial();

        sendGetAll();
    }
}
