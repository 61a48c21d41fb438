using UnityEngine;
using UnityEngine.UI;

// Declarations of TalbeVan that the other parts use: constants, game state, game-data tables,
// string tables, prefabs and UI references. Table values are plain stand-ins (the real ones are
// not in the code).
public partial class TalbeVan : MonoBehaviour
{
    // ---------------- stateMenu0 bits (the literal bit tests in the code pin them) ----------------
    private const ushort P_MOVE = 1;            // Unit is moving
    private const ushort P_FIRE = 2;            // Bullets are flying
    private const ushort P_DOOR_OPEN = 4;       // A unit entered a door trigger
    private const ushort P_DOOR_CLOSE = 8;      // The last unit left a door trigger
    private const ushort P_THROW = 16;          // Throw animation
    private const ushort P_BUSY = 32;           // Waiting for the server
    private const ushort P_EXPLOSION = 64;      // Grid strike
    private const ushort P_FLASH = 128;         // Hit flash
    private const ushort P_TREE = 256;          // Tree on fire
    private const ushort P_ARROW = 512;         // Arrows of a chemical shell
    private const ushort INV_P_MOVE = 0xFFFF ^ P_MOVE;
    private const ushort INV_P_FIRE = 0xFFFF ^ P_FIRE;
    private const ushort INV_P_DOOR_OPEN = 0xFFFF ^ P_DOOR_OPEN;
    private const ushort INV_P_DOOR_CLOSE = 0xFFFF ^ P_DOOR_CLOSE;
    private const ushort INV_P_EXPLOSION = 0xFFFF ^ P_EXPLOSION;
    private const ushort INV_P_FLASH = 0xFFFF ^ P_FLASH;
    private const ushort INV_P_TREE = 0xFFFF ^ P_TREE;
    private const ushort INV_P_ARROW = 0xFFFF ^ P_ARROW;

    private const int MENU_CLOSE = 0;           // stateMenu of the battle view
    private const int STOP = 0;                 // setAnim: idle
    private const int MOVE = 1;                 // setAnim: walk
    private const int BASE_ROBOT_1 = 16;        // Shield kinds below it are infantry
    private const int BASE_TANK_0_TRACK = 25;   // Tank kinds: TRACK uses matTank column 0, SIDE column 1
    private const int BASE_TANK_0_SIDE = 26;
    private const int BASE_TANK_2_TRACK = 45;
    private const int BASE_TANK_2_SIDE = 46;
    private const int BASE_TANK_4_TRACK = 57;
    private const int BASE_TANK_4_SIDE = 58;
    private const byte AIRPLANE_MOBILE_2 = 22;  // buildings2 tip of a grid after its strike

    // Battle states sent by the server (state)
    private const byte PREPARE_DEPLOYMENT = 0;  // No battle
    private const byte TURN_ALIEN = 1;          // Battle with aliens
    private const byte WIN_STEP = 2;
    private const byte TURN_HUMAN = 4;          // Attack on a player
    private const byte TURN_HUMAN_BATTLE = 8;   // Own base attacked by a player
    private const byte TURN_NEUTRAL = 16;       // Battle with civilians
    private const byte TURN_ALIEN_BATTLE = 64;  // Own base attacked by aliens

    private const float R_DELTA_OPACITY = 1f;   // Seconds for the old trace to fade out

    // ---------------- Start ----------------
    private int notStarted;                     // FixedUpdate calls Start2 when it passes 0
    private int stateMenu;                      // Screen: 0 battle, 1 main, 2 bases ... 23 info
    private EventButton eventButton = new EventButton();    // Long press of the buttons
    private System.Random rnd = new System.Random();
    public string ip = "127.0.0.1";             // Game server address (this machine by default)
    private byte[] passClient = new byte[16];   // Client key from the server
    private long[] keyGame2 = { 0, 0 };         // Key of the banner requests: a server secret, not known here
    private string nic = "";                    // Nickname

    // ---------------- Options ----------------
    private int speedTrace = 4;                 // 0..8
    private int volume = 6;                     // 0..10
    private bool flagSpec;                      // Light effects
    private float[] fpsT = new float[30];       // Frame times for the FPS counter
    private int fCamShadow = -1;                // Frames until the shadow camera is turned off

    // ---------------- Game state ----------------
    private Base[] bases = newArray<Base>(5);                   // 0..3 own bases, 4 the battle base
    private Helicopters[] helicopters = newArray<Helicopters>(4);
    private Soldier[] soldiers = newArray<Soldier>(maxSoldiers);
    private Soldier[] soldierBattle = newArray<Soldier>(maxSoldierBase);   // Own units in battle
    private Soldier[] soldierAlien = newArray<Soldier>(maxSoldierBase);    // Enemy units
    private Soldier[] soldierNeutral = newArray<Soldier>(20);             // Civilians
    private Bullet[] bullet = newArray<Bullet>(9);
    private Arrow[] arrow = newArray<Arrow>(300);
    private Smoke[] smoke = newArray<Smoke>(16);
    private TreeX[] treeX = newArray<TreeX>(9);
    private Ground[] ground = newArray<Ground>(1000);           // Items on the field
    private GameObject[] groundGO = new GameObject[1000];
    private SearchBase[] searchBase = newArray<SearchBase>(256);
    private byte[] technology = new byte[64];   // Researched marks per item kind
    private byte stepInBattle;                  // 0 enemy step, 1 own step, 2 neutral step
    private int soldierAlienPause;              // Fixed steps between alien moves
    private byte messageOpt;                    // Action of the opponent, 255 - none
    private short touchSelected;
    private bool notTouch;

    // ---------------- Game data ----------------
    private int[] baseSize = { 45, 67, 90, 90 };            // Half-width of a base by tip-1 (small, medium, large, cave)
    private int[] buildBase = { 24, 48, 96, 96 };           // Houses per base by tip-1
    private int[] build2Base = { 100, 200, 400, 400 };      // Other objects per base by tip-1
    private int[] priceBase = { 0, 100000, 200000, 400000, 400000 };  // Founding a base by tip
    private int[] price2Base = { 0, 10000, 20000, 40000, 40000 };     // Upkeep of a base by tip
    private int[] priceBuild = {
        10000, 10000, 10000, 10000, 10000, 10000, 10000, 10000, 10000, 10000, 10000,
        10000, 10000, 10000, 10000, 10000, 10000, 10000, 10000, 10000, 10000, 10000 };
    private int[] price2Build = {
        1000, 1000, 1000, 1000, 1000, 1000, 1000, 1000, 1000, 1000, 1000, 1000, 1000,
        1000, 1000, 1000, 1000, 1000, 1000, 1000, 1000, 1000, 1000, 1000, 1000, 1000 };
    private int[] placesBuild = { 0, 4, 16, 2, 30, 10, 64, 10, 1 };   // Places: living, dining, hospital, shower, lab, store, workshop, helipad
    private int[] readyBuild = {
        24, 24, 24, 24, 24, 24, 24, 24, 24, 24, 24, 24, 24, 24, 24, 24, 24, 24, 24, 24, 24, 24 };
    private int[] priceArm = newInts(64, 1000);             // By item kind; sold for half
    private int[] countProduct = { 0,
        2, 2, 2, 2, 2, 2, 2, 2, 2, 2, 2, 2, 2, 2, 2, 2, 2, 2, 2, 2, 2, 2, 2, 2, 1, 1, 2, 2, 2, 2, 2, 2,
        2, 2, 2, 2, 2, 2, 2, 2, 2, 2, 2, 2, 1, 1, 2, 2, 2, 2, 2, 2, 2, 2, 2, 2, 1, 1, 2, 2, 2, 2, 2 };  // Units per batch; vehicles 1
    private int[] transferArm = newInts(64, 100);
    private int[] priceHelicopter = { 100000, 200000, 300000 };
    private int[] transferHelicopter = { 10000, 20000, 30000 };
    private int[] sizeHelicopter = { 8, 16, 24 };           // Seats
    private int[] priceMan = { 10000, 10000, 10000 };       // Soldier, scientist, technician
    private int[] transferMan = { 1000, 1000, 1000 };
    private float[] timeArm = { 30, 30, 30, 30, 30, 30, 30, 30 };     // Time units per shot by nomArm
    private int[] refArm = { 2000, 2000, 2000, 2000, 2000, 2000, 2000, 2000 };  // Spread by nomArm
    private Rect[] uvArm = new Rect[64];                    // Icon of an item kind (8x8 atlas, Start)
    private Vector2[] uvRay = { new Vector2(0, 0), new Vector2(1, 0), new Vector2(1, 1), new Vector2(0, 1) };
    private float[] speedTraceValue = { 0.1f, 0.2f, 0.3f, 0.4f, 0.5f, 0.6f, 0.7f, 0.8f, 0.9f };  // Trace units per frame
    private int[] frameRate = { 30, 60, 20, 15 };
    private float[] xVolume = { 1f, 1f, 1f, 1f, 1f, 1f, 1f };
    public AudioClip[] clip = new AudioClip[7]; // Hit, step, shot, melee hit, melee miss, ricochet, death
    private float camMainBattleX = 35.36f;      // Battle camera offset from the unit
    private float camMainBattleY = 50f;
    private float camMainBattleZ = 35.36f;

    // ---------------- Strings (langs/strings) ----------------
    private string[] constString = new string[161];
    private string[] nameArm = new string[64];
    private string[] nameShield = new string[3];
    private string[] nameHelicopter = new string[4];
    private string[] nameTipBase = new string[4];
    private string[] nameOblect = new string[9];
    private string[] names = new string[256];
    private string[] familes = new string[256];
    private string[] rankText = new string[17];
    private string[] resultText = new string[2];
    private string[] menuInfo1Names = new string[5];
    private string[] menuInfo2Battles = new string[4];
    private string[][] menuInfoData = { new string[4], new string[9], new string[4], new string[4], new string[64] };  // Lengths: nameTipBase, nameOblect, nameHelicopter, menuInfo2Battles, 64
    private string[] bufMessageString = new string[32];    // Messages waiting to be shown
    private int[] imgMessageString = new int[32];
    private int[] actMessageString = new int[32];

    // ---------------- Prefabs ----------------
    private GameObject[,] proBuild = new GameObject[2, 26];
    private GameObject[,] proPole = new GameObject[2, 3];
    private GameObject[] proDom0 = new GameObject[2];
    private GameObject[] proTank = new GameObject[2];
    private GameObject[] proTreeX = new GameObject[6];
    private Material[,] matSoldier = new Material[2, 3];
    private Material[,] matTank = new Material[2, 2];
    private GameObject[] GOShadow = new GameObject[400];
    private GameObject[] trace2 = new GameObject[2];

    // ---------------- UI ----------------
    private GameObject[] armRawImage = new GameObject[64];
    private RawImage[] basesIcon = new RawImage[4];
    private GameObject[] hiddenBasesIcon = new GameObject[4];
    private Text[] budgetCount = new Text[6];
    private Text[] budgetPrice = new Text[11];
    private Text[] menuResearchItem = new Text[4];
    private Text[] researchCount = new Text[4];
    private Text[] researchProgress = new Text[4];
    private Text[] menuManufactureItem = new Text[4];
    private Text[] manufactureCount = new Text[4];
    private Text[] manufactureProgress = new Text[4];
    private GameObject[] menuChooseButtons = new GameObject[256];
    private GameObject[] menuHelicopterSoldiers = new GameObject[38];
    private GameObject[] menuSoldiersSoldiers = new GameObject[26];
    private GameObject[] menuInBattleEnemy = new GameObject[26];
    private GameObject[] menuSellItems = new GameObject[89];
    private ushort[] sellCount = new ushort[89];
    private ushort[] sellCountSell = new ushort[89];
    private int[] sellPrice = new int[89];
    private GameObject[] menuTransferItems = new GameObject[89];
    private ushort[] transferCount = new ushort[89];
    private ushort[] transferCountTransfer = new ushort[89];
    private int[] transferPrice = new int[89];
    private GameObject[] menuStoreItemDatas = new GameObject[64];
    private GameObject[] menuSoldierArm = new GameObject[3];
    private GameObject[] menuSoldierAmm = new GameObject[3];
    private GameObject[] menuSoldierMedi = new GameObject[4];
    private GameObject[] menuSoldierSmoke = new GameObject[4];
    private GameObject[] menuSoldierStim1 = new GameObject[4];
    private GameObject[] menuSoldierStim2 = new GameObject[4];
    private GameObject[] messageRawImage = new GameObject[14];
    private ushort[] purchaseCount = new ushort[12];
    private Text[] purchaseCountText = new Text[12];
    private GameObject[] resultItem = new GameObject[12];
    private Text[] resultCount = new Text[11];
    private Text[] resultRating = new Text[11];
    private GameObject[] topN = new GameObject[20];
    private Text[] topNic = new Text[20];

    // An array of n new objects
    private static T[] newArray<T>(int n) where T : new()
    {
        T[] a = new T[n];
        for (int i = 0; i < n; i++) a[i] = new T();
        return a;
    }

    // An array of n equal values
    private static int[] newInts(int n, int v)
    {
        int[] a = new int[n];
        for (int i = 0; i < n; i++) a[i] = v;
        return a;
    }
}
