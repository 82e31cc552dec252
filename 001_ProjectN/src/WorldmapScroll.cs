/*
 * Runs the NGUI scroll view that holds the world map. Init builds one background texture per
 * image, then sizes the clip region and works out the scroll bounds zeroOffset and limitYOffset.
 * SetScrollToYPos moves the view at once, while MoveScrollToYPos springs it there. Update streams
 * content as the view moves: after each shift of 5% of the window height it loads textures for the
 * visible background bands, clears the rest, and asks the object layer to load objects for a
 * slightly wider band. The other public members forward to objectLayer when it is set.
 */
using UnityEngine;
using System.Collections.Generic;
using ProjectN.Window;
using ProjectN.Game;

[RequireComponent(typeof(UIPanel), typeof(UIScrollView))]
public class WorldmapScroll : MonoBehaviour {
    public UIGrid GridRoot;
    public ProjectN.Window.WorldmapObjectLayer objectLayer;
    public UITexture BGItemPrefab;

    UIScrollView scrollView;
    
    /// <summary>
    /// Both are set in initPanel. zeroOffset is the view position that shows the bottom of the map;
    /// limitYOffset is the lowest y the view may take, where the top of the backgrounds meets the
    /// panel top.
    /// </summary>
    float zeroOffset;
    float limitYOffset;

    List<WorldmapData.BackgroundImage> bgImages;

    public bool ButtonClickAvailable
    {
        get
        {
            return (objectLayer != null) ? objectLayer.ButtonClickAvailable : false;
        }

        set
        {
            if (objectLayer != null)
                objectLayer.ButtonClickAvailable = value;
        }
    }

    public void SetWorldmapData(ProjectN.Game.WorldmapData worldmapData) {
        if (objectLayer != null) {
            objectLayer.WorldmapData = worldmapData;
        }
    }
    void Awake() {
        scrollView = GetComponent<UIScrollView>();
    }
    public void Init(List<WorldmapData.BackgroundImage> BackgroundImages) {
        // Backgrounds are built first because initPanel adds up their heights.
        initBgImages(BackgroundImages);
        initPanel();
        objectLayer.Init();
    }
    void initPanel() {
        UIPanel panel = GetComponent<UIPanel>();

        var cr = panel.baseClipRegion;
        // The clip height is the window height plus 4, divided by the same Width/640 factor the
        // window uses: height 1136 and width 720 give 1140 / 1.125 ≈ 1013.3.
        cr.w = ProjectN.Window.WindowSize.Height + 4;
        var scale = ProjectN.Window.WindowSize.Width / 640f;
        cr.w = cr.w / scale;
        panel.baseClipRegion = cr;
        
        scrollView.ResetPosition();
        scrollView.Scroll(0);
        
        // Bounds are measured after ResetPosition and Scroll(0), so they are relative to the reset
        // view.
        var bounds = NGUIMath.CalculateRelativeWidgetBounds(scrollView.transform);
        
        var pos = objectLayer.transform.localPosition;
        float yOff, minY;
        pos.y = -(bounds.extents.y - bounds.center.y);
        pos.x = -320;
        objectLayer.transform.localPosition = pos;
        yOff = panel.finalClipRegion.w * 0.5f;
        minY = scrollView.bounds.min.y + yOff;
        zeroOffset = -minY;

        float bgTotalHeight = 0;
        foreach (Transform child in GridRoot.transform) {
            bgTotalHeight += child.GetComponent<UITexture>().height;
        }
        // With zeroOffset 0, backgrounds 3000 high in total and a 1000-high clip, limitYOffset is
        // -2000.
        limitYOffset = zeroOffset - (bgTotalHeight - (panel.finalClipRegion.w));
    }
    void initBgImages(List<WorldmapData.BackgroundImage> bgImages) {
        int bgNum = 1;
        this.bgImages = bgImages;
        foreach (WorldmapData.BackgroundImage image in bgImages) {
            var BG = NGUITools.AddChild(GridRoot.gameObject, BGItemPrefab.gameObject);
            // Update finds children by this exact name (BGTexture01, BGTexture02 and so on), so
            // the two formats must stay the same.
            BG.name = string.Format("BGTexture{0:d2}", bgNum);
            var BGTexture = BG.GetComponent<UITexture>();
            // Keeps the image's aspect ratio at the prefab width: a 640-wide texture showing a
            // 1280×2560 image becomes 1280 high.
            BGTexture.height = (int)(BGTexture.width / ((float)image.width / (float)image.height));
            bgNum++;
        }
        GridRoot.Reposition();
    }

    public void SetScrollToYPos(float yPos) {
        // Positions in the lower half screen leave the view as is. Otherwise the move is clamped
        // so the view never passes limitYOffset: with height 1000, view at 0 and limit -2000, yPos
        // 1800 moves by -1300, and yPos 3000 is held to -2000.
        if (yPos < (WindowSize.Height / 2)) return;
        float dragViewYOff = scrollView.transform.localPosition.y; // -drag, +drag
        float offGap = limitYOffset - dragViewYOff;

        float moveY = -(yPos - (WindowSize.Height / 2));
        if (moveY < offGap) moveY = offGap;

        var offAmt = new Vector3(0, moveY, 0);
        scrollView.MoveRelative(offAmt);
    }
    public void MoveScrollToYPos(float yPos) {
        // Points below 70% of the window height spring the view to its bottom, at the same -minY
        // position initPanel used for zeroOffset.
        if (yPos < (WindowSize.Height * 0.7)) {
            float yOff = scrollView.GetComponent<UIPanel>().finalClipRegion.w * 0.5f;
            float minY = scrollView.bounds.min.y + yOff;
            SpringPanel.Begin(scrollView.gameObject, new Vector3(0, -minY, 0), 5);
            return;
        }
        float dragViewYOff = scrollView.transform.localPosition.y;
        float desiredYOff = -yPos + (WindowSize.Height / 2);
        // With the view at -200, yPos 1500 and height 1000, desiredYOff is -1000, resultOff is 200
        // - 1000 = -800, and the target is -1000.
        float resultOff = Mathf.Abs(dragViewYOff) - Mathf.Abs(desiredYOff);
        var targetPos = scrollView.transform.localPosition;
        
        targetPos.y += resultOff;

        if (targetPos.y < limitYOffset) {
            targetPos.y = limitYOffset;
        }
        SpringPanel.Begin(scrollView.gameObject, targetPos, 5);
    }

    /// <summary>
    /// Starts far from any normal position, so the first Update passes the threshold and loads
    /// content.
    /// </summary>
    float lastPositionY = 10000;

    void Update() {

        float diffY = Mathf.Abs(lastPositionY - scrollView.transform.localPosition.y);
        // Reloading waits until the view has moved 5% of the window height since the last load.
        if (diffY >= (WindowSize.Height * 0.05f)) {
            lastPositionY = scrollView.transform.localPosition.y;

            float posY = -scrollView.transform.localPosition.y;
            // bottomY and topY give the visible span in the same units as the stacked background
            // heights, starting from zeroOffset.
            float bottomY = posY + zeroOffset;
            float topY = bottomY + WindowSize.Height;

            if (bgImages != null) {
                float BGtopY = 0;
                float BGbottomY = 0;

                Transform curTrans;
                UITexture bgTexture;
                int childCount = 1;

                foreach (WorldmapData.BackgroundImage image in bgImages) {
                    curTrans = GridRoot.transform.Find(string.Format("BGTexture{0:d2}", childCount));
                    bgTexture = curTrans.GetComponent<UITexture>();
                    if (bgTexture == null) {
                        // Without a texture the band advances by the image's source height;
                        // otherwise by the texture's height, scaled as initBgImages set it.
                        BGtopY += image.height;
                        childCount++;
                        continue;
                    }
                    BGbottomY = BGtopY + bgTexture.height;

                    // The band counts as visible when the view's bottom or top falls inside it, or
                    // when the whole band lies inside the view.
                    if (((bottomY >= BGtopY && bottomY <= BGbottomY) ||
                        (topY >= BGtopY && topY <= BGbottomY)) ||
                        (BGtopY >= bottomY && BGbottomY <= topY)) { //배경 화면이 보이면
                        // Visible bands load their texture from Resources under "Worldmap/"; bands
                        // out of view drop their texture.
                        Texture cur = Resources.Load(System.IO.Path.Combine("Worldmap/", image.fileName)) as Texture;
                        bgTexture.mainTexture = cur;
                    } else {
                        if (bgTexture.mainTexture != null) {
                            bgTexture.mainTexture = null;
                        }
                    }

                    BGtopY += bgTexture.height;
                    childCount++;
                }
            }
            // Objects are loaded for a band extended by 20% of the window height at each end, so
            // they are ready before they scroll into view.
            bottomY -= WindowSize.Height * 0.2f;
            topY += WindowSize.Height * 0.2f;
            // The scene named WorldmapEditor skips dynamic object loading.
            if (Application.loadedLevelName != "WorldmapEditor" && objectLayer != null) {
                objectLayer.DynamicLoad(bottomY, topY);
            }
        }
    }

    /// <summary>
    /// These forwarders do nothing when objectLayer is not assigned.
    /// </summary>
    public void RefreshStageLockEnabledState() {
        if (objectLayer != null) {
            objectLayer.RefreshStageLockEnabledState();
        }
    }

    public void RefreshUserObjects() {
        if (objectLayer != null) {
            objectLayer.RefreshUserObjects();
        }
    }

    public void Refresh()
    {
        if (objectLayer != null)
        {
            objectLayer.Refresh();
        }
    }

    public void OnShow() {
        if (objectLayer != null) {
            objectLayer.OnShow();
        }
    }

    public void OnPanelPress(bool pressed) {
        if (objectLayer != null) {
            objectLayer.OnPanelPress(pressed);
        }
    }
}
