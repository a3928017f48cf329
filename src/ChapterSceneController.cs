/*
 * Holds references to a chapter screen's panel, labels, illustrations and buttons, plus the
 * selected chapter, scroll and last-played-stage state. Awake only defers to the base controller,
 * so no behavior is added here.
 */
using UnityEngine;

public class ChapterSceneController : SceneController
{
    public Camera uiCamera = null;
    public GameObject chapterPanel;
    public float chapterIntervalDistance = 0f;
    public SpriteText chapterTitleLabel;
    public PackedSprite[] chapterIllusts;
    /// <summary>
    /// The new modifier hides same-named members inherited from SceneController, so base-class code
    /// keeps using its own fields.
    /// </summary>
    public new UIButton prevChapterButton;
    public new UIButton nextChapterButton;
    public PackedSprite lockedTextSprite = null;
    public UIButton nextButton;
    public SpriteText totalCoinCountLabel;
    public SpriteText totalGoldBarCountLabel;
    public SpriteText stageNumberText;//章の中のステージ数を表示するラベル
    public SpriteText stageNumberLabel;//ステージ数を示す単語
    public SpriteText playTimeText;
    public SpriteText playTimeLabel;

    protected int selectedChapterIdx;
    protected bool isDuringScroll = false;
    protected int lastPlayedStageIdxInSelectedChapter;

    protected override void Awake() {
        base.Awake();
    }
}
