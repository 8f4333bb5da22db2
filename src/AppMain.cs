using Common;
using FairyGUI;
using Game;
using UnityEngine;

/// <summary>
/// The game's start: the engine attaches it to the first scene. It builds the managers, loads the
/// configs and the shared UI packages, joins the message handlers and shows the title.
/// </summary>
public class AppMain : MonoBehaviour
{
    public static AppMain Inst;

    public ConfigMgr ConfigMgr;
    public ViewMgr ViewMgr;
    public SoundMgr SoundMgr;
    public ModelMgr ModelMgr;
    public ResMgr ResMgr;
    public AdMgr AdMgr;

    private void Awake()
    {
        Inst = this;
        ResMgr = new ResMgr();
        ConfigMgr = new ConfigMgr();
        ViewMgr = new ViewMgr();
        SoundMgr = new SoundMgr(gameObject);
        ModelMgr = new ModelMgr();
        AdMgr = new AdMgr();

        // Buttons of the shared Base package are created as NormalBtn; the QteScore popups as theirs.
        ResMgr.AddUIPackage("Base");
        UIObjectFactory.SetPackageItemExtension(UIPackage.GetItemURL("Base", "NormalBtn"), typeof(NormalBtn));
        QteScoreConfig.AddPackage();

        HttpMsgHandler.InitMsgHandler();
        TcpMsgHandler.InitMsgHandler();
    }

    private void Start()
    {
        ViewMgr.GetView<StartPanel>("StartPanel").Show();
    }
}
