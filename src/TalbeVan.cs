using System.IO;
using UnityEngine;
using UnityEngine.UI;
using System;
using System.Security.Cryptography;
using GoogleMobileAds.Api;
using System.Net.Sockets;

public partial class TalbeVan : MonoBehaviour {

	private const short verSave = 0;           // Идентификатор версии сохранения на клиенте
	private const short versionCode = 8;      // Версия программы
	private const long keyGame = 7809631442206419059L;     // Код верификации игры
	/// <summary>
	/// This is four times maxSoldierBase (4 * 26 = 104). Keep the two in step if either changes.
	/// </summary>
	private const short maxSoldiers = 104;        // Максимальное кол-во солдат
	private const short maxSoldierBase = 26;    // Стандартное кол-во солдат
	private int menuinfo1;
	private float menuinfo1ScrollPos;
	private float menuinfo2ScrollPos;
	private float menuHelicopterScrollPos;
	private float menuSoldiersScrollPos;
	/// <summary>
	/// Ссылки на объекты в Menu InfoForm2 но он не на экране, экран информации только menu
	/// </summary>
	private Text menuInfoHeader;
	private Text menuInfoText;
	private RawImage menuInfoImage;
	private LayoutElement menuInfoLayoutElement;

	/// <summary>
	/// Multiply an angle in radians by this to get degrees. For example, Math.PI / 2 * radDeg = 90.
	/// </summary>
	private const double radDeg = 180 / Math.PI;  // Преобразование из радиан в градусы

	private int port;                   // Порт посылки запроса
	private uint idClient;           // Уникальный код игры на клиенте
	private int fps;                    // Fps на клиенте
	private uint timeGame;           // Время игры в секундах
	private uint newTime;            // Новое время времени
	private ushort level;           // Уровень игры (кол-во сыгранных игр)
	private ushort zvanie;           // Звание игры
	private ushort level1;			  // Сколько игр выиграно
	private ushort level2;             // Сколько игр проиграно
	private int funds;                 // Деньги игры
	private int sponsorSum;        // Сумма взносов
	private int sponsorCount;              // Кол-во взносов
	private Byte nomBase;               // Главное меню. Номер базы из 0 - 5
	private Byte kolBase;              // Кол-во баз
	private ushort nomHelicopter;   // Текущий идентификатор вертолета
	private short nomSoldier;			// Номер солдата
	private short nomSoldierAlien;		// Кол-во солдат
	private short nomSoldierNeutral;
	private short nomArm;				// Оружие
	private ushort soldierSetArm;        // В какую руку установить оружие 0 или 1
	private ushort nomMediKit;         // Аптечка
	private ushort actMediKit;         // 0 - солдат еще был ранен 1 - солдат излечен 2 - солдат мертв 3 - лидер - убийца
	private ushort nomSoldierMedi;        // Кого лечить
	private ushort soldierSetArm2;               // Какая рука была не занята при шоке avar

	private Material matCivil;       // Цвета гражданских
	private Material matRedRay;     // Цвета луча на гражданских
	private Material matBlueRay;
	private Material matBlueRay2;
	private Material matFlash1;
	private Material matFlash2;
	private Material matFlash3;
	private Material matFlash4;
	private Material matA1;         // Текстура на базу 1
	private Material matZabor;      // Текстура на заборе вокруг базы
	private Material matDesert;      // Текстура на песке пустыни
	private Material matA3;         // И так далее
	private Material matA4;
	private Material mat2;

	private GameObject arrows;

	/// <summary>
	/// The sign and offset carry two things at once. Wall object id 0 is stored as -1 and id 3 as
	/// -4, so id = -nomDoor - 1. Door object id 0 is stored as 1, so id = nomDoor - 1. A short
	/// limits ids to 32766 on either side.
	/// </summary>
	private short nomDoor;				// 0 - на двери 9999, меньше 0 - на стенах = - id-1, больше 0 на двери = id-1
	private short tipFire;		// Тип взрыва 0 - убей солдата, 1 - убей пулю, 2 - устан.пулю вверх, 3 - солдат
	private short timeFire;		// Время взрыва, если 0, то мгновенно 1 - liveObject[nom] = 10 иначе = 100 2 - 100
	private short kolFire;		// Сколько выстрелов или ударов еще осталось
	private short nomBullet;	// Номер пули

	private float timeStep;		// Счетчик, шага дыма
	private float timeMove;		// Счетчик, движения объекта
	private int kolMove;

	private UInt32 buildReadyBase;          // 0 - куда ставить объект не выбрано, 1 - на порталах gBuildUp, gBuildBot, gBuildRigh и т.д., 2 - на базах, 3 - замена на watchObjBuild, = 10 готово

	private bool isSetBattle;				// Кнопка установить, можно нажимать или нет 

	private byte state;					// Состояние боя от сервера: PREPARE_DEPLOYMENT, TURN_* и WIN_STEP
	private int oldStateMenu;				// При шоке мы можем сохранить состояние у меню и отложить перевод
	public UInt16 stateMenu0;				// В каком из меню
	private byte fMessage;					// Код сообщенния Message 0 - результат игры, -1 - ошибка?

	private GameObject camMain;			// Камера 1
	private GameObject camShadow;			// Камера, которая будет отображать тени

	private SaveVars saveVars;     // Переменные сохранения и отсылки
	/// <summary>
	/// Kept apart from saveVars so the values to send can be prepared without touching the saved
	/// set.
	/// </summary>
	private SaveVars socketPut;    // Переменные, которые мы будем посылать
	/// <summary>
	/// The values received are read into their own set before anything is applied.
	/// </summary>
	private SaveVars socketGet;    // Переменные, которые мы должны принять




	private GameObject menu;
	private GameObject fonMenu;
	private GameObject menuMain;
	private GameObject menuBases;
	private GameObject menuBattle;
	private GameObject menuSponsors;
	private GameObject menuRestart;
	private GameObject menuBaseInfo;
	private GameObject menuSearch;
	private GameObject menuSoldiers;
	private GameObject menuBuild;
	private GameObject menuResearch;
	private GameObject menuManufacture;
	private GameObject menuStore;
	private GameObject menuPurchase;
	private GameObject menuSell;
	private GameObject menuTransfer;
	private GameObject menuSoldier;
	private GameObject menuInBattle;
	private GameObject menuCam;
	private GameObject menuResult;
	private GameObject menuResultBack;
	private GameObject menuOptions;
	private GameObject menuHelicopter;
	private GameObject menuInfo;
	private GameObject message;
	private GameObject menuBuildButtons;
	private GameObject menuBuildButtonBack;
	private GameObject menuBuildButtonPut;
	private GameObject menuBuildButtonRotate;
	private GameObject menuStoreContent;
	private GameObject menuStoreItemData;
	private GameObject menuSoldiersContent;
	private GameObject menuSoldiersSoldier;
	private GameObject menuSoldiersWounded;
	private GameObject menuChoose;
	private GameObject menuChooseContent;
	private GameObject menuChooseButton;
	private GameObject menuChooseButton2;
	private GameObject menuChooseButtonBack1;
	private GameObject menuChooseButtonBack2;
	private GameObject menuSellContent;
	private GameObject menuSellItem;
	private GameObject menuTransferContent;
	private GameObject menuTransferItem;
	private GameObject menuBattleRescue;
	private GameObject menuInBattleFire;
	private GameObject menuGetSponsors;
	private GameObject menuPaySponsors;
	private GameObject menuHelicopterContent;
	private GameObject menuHelicopterSoldier;
	private GameObject menuHelicopterWounded;

	private GameObject options;
	private GameObject resultRecord;
	private GameObject nicForm;
	private GameObject baseNameForm;
	private GameObject topPage;
	private GameObject myBanner;
	private GameObject rayShot;
	private GameObject trace2Old;

	private GameObject flash;

	private InputField baseNameInputField;

	private GameObject menuHand;
	private GameObject hand;						// Ссылка на Hand в меню передвижения
	private GameObject pole;						// Ссылка на основное поле на котором играем
	private GameObject buildObject;				// Текущий объект, который ставим на поле
	private GameObject throwObject;				// Текущий объект, за который мы тянем

	private ushort countGround;					// Кол-во земли, которое мы должны расчистить на поле
	private GameObject groundPole;				// Счетчик Земли

	private ushort countSmoke;					// Кол-во дыма, ранее команд на посылку дымов
	private Rigidbody throwRB;						// Физика там, на границах, потом смотреть!
	private ushort throwArm;					// Какое оружие мы тянем
	private Boolean poleReady;					// Время поля - true - после удара, false - до удара
	private Dropdown baseNameSize;

	private GameObject proSoldat, proBullet, proBaseU, proCivil, rings, proSmoke, proGroundFlash;  // Ссылки на prefabs

	private int screenHeight;			// Размеры экрана
	private int screenWidth;

	private Camera camera1;				//Ссылка на камеру 2

	private Text resultHeader;					//Окно результата
	private Text resultGame;
	private Text nicText;
	private Text baseNameText;

	private Text menuMainLevelText;				// Уровень
	private Text menuMainTimeText;				// Время в игре

	private Text menuBasesNameBaseText;

	private Text menuBasesButtonHiddenText;		//Кнопка "база спрятана" или "база повреждена"

	private Text menuSoldierHeaderText;

	private Text menuInBattleHeaderText;		//Кнопки в битве 1 - Дозаправка 2 армия 3 - Чинить защиту 4 Аптечки 5 Земля 6 Вылеты 7 поддержка 8 Вернуться
	
	private Text[] menuBaseInfoText;			// 0 - name 1 - health 2 - medkits 3 - numbers 10 - fuel 11 - attack 12 - speed 13 - sensor 14 - shield

	private Text[] menuSoldierText;				// 0 - name 1 - medkits 2 - armor 3 - lives

	private Text[] menuInBattleText;			// 0 - время в игре 1 - деньги 2 - земля 3 - рейтинг

	private Text menuTimeText;					// Текст времени на базе

	private Text menuSoldierHelicopter;			// Текст количество солдат в вертолете

	private Text menuSoldierShield;				// Солдат - броня

	
	private Text menuHelicopterHeader;			//Заголовок вертолет

	private Text menuHelicopterAvailableText;	//Доступно

	private Text menuHelicopterUsedText;		//Задействовано

	private RawImage[] menuBaseInfoDiag0;		//Части диаграмкок

	private RawImage[] menuBaseInfoDiag1;

	private RawImage[] menuSoldierDiag0;

	private RawImage[] menuSoldierDiag1;

	private RawImage[] menuInBattleDiag0;

	private RawImage[] menuInBattleDiag1;

	private Text purchaseSumText;		// 0 - сумма покупки

	private Text sellSumText;

	private Text transferSumText;

	private int purchaseSum;
	private int sellSum;
	private int transferSum;

	private Text messageText;

	private GameObject messageButtonCancel;

	private int messageAct;			// Дополнительный код для операций showAds 0 - состояние messageText, 1 - победные баннеры, после уничтожения базы противника, 
												// 2 - баннер показывает, сколько еще осталось времени machControl и предупреждает, 3 - показывает баннер недовнесенных сумм sponsor.clientPayTime > 0
	private int nomMessageString;

	private int adsAct;				// Дополнительный код для ads

	private GameObject menuInBattleArm;

	private GameObject menuInBattleGround;

	private GameObject menuInBattleMedi;

	private GameObject menuInBattleReturn;

	private GameObject menuSoldierContent;

	private GameObject proArmRawImage;		// Стрелка в солдате

	private GameObject buttonSoldierToHospital;

	/// <summary>
	/// The act code decides what a pick in the choose menu applies to: a base, an amount or a
	/// soldier.
	/// </summary>
	private int menuChooseAct;	// 0 - 1. 1 - выбор базы, 1 - 2, 2 - выбор, сколько вложения, 3 - выбор солдата

	private Byte newBattle;

	private Text menuResearchTextResearchAll1;

	private Text menuResearchTextResearchAll2;

	private Text menuResearchTextResearchAll3;

	private GameObject menuResearchNew;

	private GameObject menuResearchConfirm;

	private Text menuManufactureTextManufactureAll1;

	private Text menuManufactureTextManufactureAll2;

	private Text menuManufactureTextManufactureAll3;

	private GameObject menuManufactureNew;

	private GameObject menuManufactureConfirm;

	private Texture2D mapTexture;		// Карта на странице "поиск базы"

	private Texture2D mapTextureFrom;

	private ScrollRect menuInBattleEnemyScroll;     //Ректы скрола

	private ScrollRect menuTransferScroll;

	private ScrollRect menuSellScroll;

	private ScrollRect menuStoreScroll;

	private ScrollRect menuSoldiersScroll;

	private ScrollRect menuHelicopterScroll;

	private ScrollRect menuChooseScroll;

	private int kolGOShadow;

	private Ray ray; 

	private Vector3 rayShotPoint;

	private RaycastHit hit;

	private short nomFlash;

	private Vector3 lastRayPos;

	private Vector3 touchRayPos;

	private Vector3 lastRayPos0;

	private Vector3 lastRayPos1;

	private Boolean blockTouch;

	private float timeTouch;

	private Boolean doubleTouch;

	private float lastScreenX;

	private float lastScreenY;

	private float lastScreenX2;

	private float lastScreenY2;

	private float lastScreenX0;

	private float lastScreenX1;

	private float lastScreenY0;

	private float lastScreenY1;

	private static GameObject waitConnect;

	private static GameObject loading;

	private static Boolean showAds;

	// ---------------- ButtonCamField -------------------------
	private int fCamField;

	//------------------Smoke --------------------

	private short nomFlashSoldier;
	private float timeFlash;

	//------------------Message-----------
	private UInt64 messageTime;

	//------------------Banner img ----------------
	private int tipAds;

	//------------------Init рука и объявления ---
	private float handStep;
	private Boolean handIs;

	//-------------------Если убрали объект--------------
	private short nomDismantleObject;
	private GameObject dismantleObject;

	//------------------Восстановить сбитые планки ?--------------
	private int rating;
	private int sponsorDsum;        // Сумма отклонени¤
	private int badFunds;            // Деньги при плохом сокете из файла сохранени¤
	//-------------------Поиск баз ------------
	private int nomMonth;
	private float timeAsk;
	private int countSearchBase;
	private int chooseSearchBase;
	private bool fRescue;
	private byte tipBuildObject;				// 0 - база, 1 - пол, 2 - дверь, на стену  и т.д.
	/// <summary>
	/// Above 0, the object snaps to the nearest portals instead of being placed freely.
	/// </summary>
	private int buildObjectTrigger;				// Если больше 0 то вешается на порталы ближайшие (стена на дорогу не влезает, так чтобы не делать толстой и уменьшаем площадь ее соприкосновения с Землей) 

	private Dropdown fpsDropdown;
	private Dropdown speedTraceDropdown;
	private Dropdown volumeDropdown;
	private int helpI;						// Сколько сообщений Help отображалось за один диалог 
	private float timeNote;						// Если долго нет хода, то подскажем об этом
	//------------------ Определение языка игры lang = "en"-------------------------
	private string lang;

	private AudioSource audio1;

	// ---------------------------------- Admob -----------------------------------

	static InterstitialAd interstitial;

	private RewardBasedVideoAd rewardBasedVideo;

	private int RewardBasedVideoFailedToLoad;		// Признак недогруженного видео

	private int InterstitialFailedToLoad;





	// ---------------------------------  Работа с файлами ---------------------------

	private string dir;

	// ---------------------------------- Работа с сокетом -------------------------

	private Socket sock;

	private float timeWaitConnect;

	private float timeConnect;

	private Boolean flagWaitConnect;  // Признак того, что мы посылаем повторно

	private int repeatSocket;		  // Сколько раз пропало соединение

	private int tipConnect;			  // Тип связи 0 - httpPost, 1 - httpGet, 2 - морзе, 3 - сокет

	static private Boolean badSocket;

	private int received;

	private long keyGet;

	private int wasGet;

	private int mustGet;

	private int blockWrite;

	static private Boolean readySocket;

	static private int sockState;		// Состояния сокета
	private FileStream fs;
	private float fpsS;
	private int fpsI;

	private Text fpsNow;
	private Byte f20;
	private Byte f21;

}
