/*
 * Controls the story overlay shown during dungeon plots. The static isPlayShortOpen flag decides
 * whether the background starts opaque black and plays the "ShortOpen" animation, or starts
 * transparent. OnPreClose sets the flag back to true, so a false setting lasts for one opening.
 * The skip button stays hidden until ShowSkip is called and, when clicked, skips the plot of the
 * current dungeon stage, if there is one.
 */
using UnityEngine;
using UnityEngine.UI;
/// <summary>
/// 剧情界面
/// </summary>
public class LevelStoryWin : UIBaseWindow
{
    private Button Btn_Skip;
    private Animator animator;
    private Image Img_BG;
    public static bool isPlayShortOpen = true;
    protected override void OnInitGUI()
    {
        base.OnInitGUI();
        Btn_Skip = gameObject.GetChildControl<Button>("Go_LevelStory/Btn_Skip");
        Img_BG = gameObject.GetChildControl<Image>("Go_LevelStory/Img_BG");
        animator = gameObject.GetComponent<Animator>();
    }

    protected override void OnPreOpen()
    {
        base.OnPreOpen();
        Btn_Skip.gameObject.SetActive(false);
        // The listener added here is removed in OnPreClose, keeping one handler per opening.
        Btn_Skip.onClick.AddListener(Btn_SkipOnClick);
        if (isPlayShortOpen)
        {
            Img_BG.color = new Color(0, 0, 0, 1);
        }
        else
        {
            Img_BG.color = new Color(0, 0, 0, 0);
        }
    }

    protected override void OnAfterOpen()
    {
        base.OnAfterOpen();
        if (isPlayShortOpen)
        {
            animator.Play("ShortOpen");
        }
    }

    protected override void OnPreClose()
    {
        base.OnPreClose();
        Btn_Skip.onClick.RemoveAllListeners();
        Btn_Skip.gameObject.SetActive(false);
        // The flag returns to its default so a single false request does not affect later
        // openings.
        isPlayShortOpen = true;
    }

    private void Btn_SkipOnClick()
    {
        var dungeonStage = Singleton<DungeonMgr>.Instance.GetCurrentDungeonStage();
        if (dungeonStage != null)
        {
            dungeonStage.PlotController.SkipPlot();
        }
    }

    public void ShowSkip()
    {
        Btn_Skip.gameObject.SetActive(true);
    }
}
