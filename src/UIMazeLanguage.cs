/*
 * Fills the maze panel's label texts from LanguageManager on Awake. The start label shows the
 * continue text when the UIMazePanel on the same GameObject has isFromDoc set, and the start text
 * otherwise. The other five labels always get fixed keys.
 */
using UnityEngine;

public class UIMazeLanguage : MonoBehaviour 
{
    public UILabel labMazeStartTag;
    public UILabel labMazeSwitchDiffTag;
    public UILabel labMazeDiffTag;
    public UILabel labMazeTimeTag;
    public UILabel labMazeBonusTag;
    public UILabel labMazeSailorTag;

    void Awake()
    {
        // Requires a UIMazePanel on this GameObject.
        var uiMazePanel = GetComponent<UIMazePanel>();
        if (!uiMazePanel.isFromDoc)
        {
            labMazeStartTag.text = LanguageManager.GetInstance().GetText(LanguageMazeKey.maze_start_tag.ToString());

        }
        else
        {
            labMazeStartTag.text = LanguageManager.GetInstance().GetText(LanguageMazeKey.maze_continue_game_tag.ToString());
        }
        labMazeSwitchDiffTag.text = LanguageManager.GetInstance().GetText(LanguageMazeKey.maze_switch_diff_tag.ToString());
        labMazeDiffTag.text = LanguageManager.GetInstance().GetText(LanguageMazeKey.maze_diff_tag.ToString());
        labMazeTimeTag.text = LanguageManager.GetInstance().GetText(LanguageMazeKey.maze_time_limit_tag.ToString());
        labMazeBonusTag.text = LanguageManager.GetInstance().GetText(LanguageMazeKey.maze_bonus_tag.ToString());
        labMazeSailorTag.text = LanguageManager.GetInstance().GetText(LanguageMazeKey.maze_sailor_choose_title.ToString());
    }
}
