using System.Drawing;
using Sims3Launcher.Properties;

namespace Sims3Launcher.UI.Controls
{
    /// <summary>
    /// The Play button of the left panel.
    /// </summary>
    public class TSLPlayButtonControl : TSLBaseButtonControl
    {
        public TSLPlayButtonControl()
        {
            mDefaultImage = Resources.launcher_leftpanel_btn_play;
            mHighlightedImage = Resources.launcher_leftpanel_btn_play_over;
            mPressedImage = Resources.launcher_leftpanel_btn_play_down;
            mDisabledImage = Resources.launcher_leftpanel_btn_play_disabled;
            TextAlign = ContentAlignment.MiddleCenter;
        }
    }

    /// <summary>
    /// The Select All / Select None buttons under the content lists.
    /// </summary>
    public class TSLSelectButtonControl : TSLBaseButtonControl
    {
        public TSLSelectButtonControl()
        {
            mDefaultImage = Resources.launcher_content_btn_select;
            mHighlightedImage = Resources.launcher_content_btn_select_over;
            mPressedImage = Resources.launcher_content_btn_select_down;
            mDisabledImage = Resources.launcher_content_btn_select_disabled;
            TextAlign = ContentAlignment.MiddleCenter;
        }
    }

    /// <summary>
    /// The action buttons of the panels: install, uninstall, delete, upload, show file, update.
    /// </summary>
    public class TSLVerbButtonControl : TSLBaseButtonControl
    {
        public TSLVerbButtonControl()
        {
            mDefaultImage = Resources.launcher_content_btn_verb;
            mHighlightedImage = Resources.launcher_content_btn_verb_over;
            mPressedImage = Resources.launcher_content_btn_verb_down;
            mDisabledImage = Resources.launcher_content_btn_verb_disabled;
            TextAlign = ContentAlignment.MiddleCenter;
        }
    }

    /// <summary>
    /// The help button at the top right of each panel. It has no text: the art is the label.
    /// </summary>
    public class TSLHelpButtonControl : TSLBaseButtonControl
    {
        public TSLHelpButtonControl()
        {
            mDefaultImage = Resources.launcher_btn_help;
            mHighlightedImage = Resources.launcher_btn_help_over;
            mPressedImage = Resources.launcher_btn_help_down;
            mDisabledImage = Resources.launcher_btn_help_disabled;
        }
    }

    /// <summary>
    /// The wider button of the Updates panel whose text is set at run time.
    /// </summary>
    public class TSLDRMButtonControl : TSLBaseButtonControl
    {
        public TSLDRMButtonControl()
        {
            mDefaultImage = Resources.launcher_content_btn_drm;
            mHighlightedImage = Resources.launcher_content_btn_drm_over;
            mPressedImage = Resources.launcher_content_btn_drm_down;
            mDisabledImage = Resources.launcher_content_btn_drm_disabled;
            TextAlign = ContentAlignment.MiddleCenter;
        }
    }
}
