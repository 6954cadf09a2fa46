/*
 * Animates a health bar split into sliderCount stacked segments, each a full sweep of fill. Awake
 * builds three images with the layout and fill settings of Img_BG: a front image filled to the
 * current segment's fraction, a back image showing the segment below, and a half-transparent
 * transition image that trails behind after a loss. Init sets the starting value without
 * animation. SetValue starts a decrease or increase coroutine that moves curValue toward the
 * target and calls ChangeImage at each segment boundary, which swaps the front and back
 * references. Reaching zero or leaving it raises events that hide or reveal all three images.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 多段进度条预制类
/// </summary>
public class MultipleBar : MonoBehaviour
{
    // 进度条的背景
    public Image imageBG;

    // 进度条渐变类型
    private enum TransformationType
    {
        // 进度条增加
        INCREASE,
        // 进度条减少
        DECREASE
    }

    // 是否显示数值
    public bool isShowValue;

    // 是否显示剩余条数
    public bool isShowBarSurplus;

    /// <summary>
    /// Seconds the main decrease takes, however large the drop; ImageDecrease derives its speed
    /// from it.
    /// </summary>
    public float reduceTime01 = 0.2f;

    /// <summary>
    /// Seconds the trail takes to shrink down to the front fill after a decrease.
    /// </summary>
    public float reduceTime02 = 0.2f;

    /// <summary>
    /// Seconds an increase takes to reach its target.
    /// </summary>
    public float elongateTime01 = 0.2f;

    public float elongateTime02 = 0.2f;

    public bool isTimeSlow;

    public float timeSlowDuration;

    [Range(0, 1)]
    public float timeSlowAmount;

    public bool isRadialblur;

    public float radialblurDuration;

    [Range(0, 1)]
    public float radialblurAmount;

    [HideInInspector]
    public string[] spriteIDs = { "BossBloodBar00" };

    /// <summary>
    /// Through SetValue, curValue stays within 0..maxValue, because the target is clamped.
    /// </summary>
    [HideInInspector]
    public float curValue = 100;

    [HideInInspector]
    public float maxValue = 100;

    // 多少段进度条
    public int sliderCount;

    public delegate void ValueChangeHandle();

    private UnityEngine.UI.Image imageFore;

    private UnityEngine.UI.Image imageTransition;

    private UnityEngine.UI.Image imageBack;

    private UnityEngine.UI.Text txtValueDisplay;

    private UnityEngine.UI.Text txtBarSurplus;

    /// <summary>
    /// Backing delegates for the three events below; the class invokes them directly after a null
    /// check.
    /// </summary>
    private MultipleBar.ValueChangeHandle onValueToMax;

    private MultipleBar.ValueChangeHandle onValueToMin;

    private MultipleBar.ValueChangeHandle onValueFromMin;

    public event MultipleBar.ValueChangeHandle ValueToMax
    {
        add
        {
            this.onValueToMax += value;
        }
        remove
        {
            this.onValueToMax -= value;
        }
    }

    public event MultipleBar.ValueChangeHandle ValueToMin
    {
        add
        {
            this.onValueToMin += value;
        }
        remove
        {
            this.onValueToMin -= value;
        }
    }

    public event MultipleBar.ValueChangeHandle ValueFromMin
    {
        add
        {
            this.onValueFromMin += value;
        }
        remove
        {
            this.onValueFromMin -= value;
        }
    }

    /// <summary>
    /// Img_BG must be found before OnAwake, which copies its settings and then removes its Image
    /// component.
    /// </summary>
    private void Awake()
    {
        this.imageBG = this.transform.Find("MultipleImage/Img_BG").GetComponent<Image>();
        this.txtValueDisplay = this.transform.Find("Txt_ValueDisplay").GetComponent<Text>();
        this.txtBarSurplus = this.transform.Find("Txt_BarSurplus").GetComponent<Text>();
        this.OnAwake();
    }

    /// <summary>
    /// Stops any bar animation mid-way, and nothing here restarts it on enable; SFXPlay is also
    /// asked to stop for this object.
    /// </summary>
    protected void OnDisable()
    {
        this.StopAllCoroutines();
        Singleton<SFXPlay>.Instance.Stop(base.gameObject);
    }

    /// <summary>
    /// Sets the bar at once and cancels any running animation; it uses the images created in Awake.
    /// </summary>
    public void Init(string[] _IDs, int _count, float _curValue, float _maxValue)
    {
        this.imageFore.gameObject.SetActive(true);
        this.imageTransition.gameObject.SetActive(true);
        this.imageBack.gameObject.SetActive(true);
        this.StopAllCoroutines();
        this.spriteIDs = _IDs;
        this.sliderCount = _count;
        this.curValue = _curValue;
        this.maxValue = _maxValue;
        RefIcon.SetSprite(this.imageFore, this.CalculateSpriteID(this.sliderCount));
        RefIcon.SetSprite(this.imageTransition, this.CalculateSpriteID(this.sliderCount));
        // The trail is drawn at half alpha.
        this.imageTransition.color = new Color(this.imageTransition.color.r, this.imageTransition.color.g, this.imageTransition.color.b, 0.5f);
        // With one segment there is nothing below the front, so the back image and the
        // remaining-count text are switched off.
        if (_count <= 1)
        {
            this.imageBack.gameObject.SetActive(false);
            this.isShowBarSurplus = false;
        }
        else
        {
            RefIcon.SetSprite(this.imageBack, this.CalculateSpriteID(this.sliderCount - 1));
        }
        // The fill is the fractional part of the segment position, made slightly smaller so an
        // exact boundary reads as a full segment: 75 of 100 over 4 segments gives 2.99999 and fill
        // 0.99999, while 60 gives 2.4 and fill 0.4.
        float barLevel = this.curValue / this.maxValue * _count - 1E-05f;
        this.imageFore.fillAmount = barLevel - (long)barLevel;
        this.imageTransition.fillAmount = this.imageFore.fillAmount;
        if (this.isShowBarSurplus)
        {
            this.ShowSurplusBar(this.CalculateSurplusBar());
            this.txtBarSurplus.gameObject.SetActive(true);
        }
        else
        {
            this.txtBarSurplus.gameObject.SetActive(false);
        }
        if (this.isShowValue)
        {
            this.ShowValue(this.curValue, this.maxValue);
            this.txtValueDisplay.gameObject.SetActive(true);
        }
        else
        {
            this.txtValueDisplay.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Only starts an animation, and curValue changes over later frames; a target equal to curValue
    /// does nothing.
    /// </summary>
    public void SetValue(float _tarValue, float _maxValue)
    {
        if (base.gameObject == null)
        {
            return;
        }
        // Coroutines cannot be started on an inactive object, so the call is ignored while the bar
        // is hidden.
        if (!base.gameObject.activeInHierarchy)
        {
            return;
        }
        this.maxValue = _maxValue;
        _tarValue = Mathf.Clamp(_tarValue, 0f, _maxValue);
        if (_tarValue < this.curValue)
        {
            this.imageFore.gameObject.SetActive(true);
            this.imageTransition.gameObject.SetActive(true);
            // Both coroutines are stopped by name so that only one moves curValue; StopCoroutine
            // with a string only reaches coroutines started with a string, which is why the string
            // form is used to start them.
            this.StopCoroutine("ImageDecrease");
            this.StopCoroutine("ImageIncrease");
            base.StartCoroutine("ImageDecrease", _tarValue);
        }
        else if (_tarValue > this.curValue)
        {
            this.imageFore.gameObject.SetActive(true);
            this.imageTransition.gameObject.SetActive(true);
            this.StopCoroutine("ImageDecrease");
            this.StopCoroutine("ImageIncrease");
            base.StartCoroutine("ImageIncrease", _tarValue);
        }
    }

    /// <summary>
    /// Gives the three new images the BG image's type and fill settings, so their fillAmount
    /// behaves like the original bar's.
    /// </summary>
    private void OnAwake()
    {
        this.imageFore = UGUITool.CreatUIControl<UnityEngine.UI.Image>("Img_Fore");
        this.imageTransition = UGUITool.CreatUIControl<UnityEngine.UI.Image>("Img_Transition");
        this.imageBack = UGUITool.CreatUIControl<UnityEngine.UI.Image>("Img_Back");
        UGUITool.RectTransformCopy(this.imageBG.transform, this.imageBack.transform);
        UGUITool.RectTransformCopy(this.imageBG.transform, this.imageTransition.transform);
        UGUITool.RectTransformCopy(this.imageBG.transform, this.imageFore.transform);
        this.imageFore.type = this.imageTransition.type = this.imageBack.type = this.imageBG.type;
        this.imageFore.fillMethod = this.imageTransition.fillMethod = this.imageBack.fillMethod = this.imageBG.fillMethod;
        this.imageFore.fillOrigin = this.imageTransition.fillOrigin = this.imageBack.fillOrigin = this.imageBG.fillOrigin;
        this.imageFore.fillClockwise = this.imageTransition.fillClockwise = this.imageBack.fillClockwise = this.imageBG.fillClockwise;
        // Only the Image component of Img_BG is destroyed, not its GameObject.
        UnityEngine.Object.Destroy(this.imageBG);
        this.imageFore.gameObject.layer = base.gameObject.layer;
        this.imageTransition.gameObject.layer = base.gameObject.layer;
        this.imageBack.gameObject.layer = base.gameObject.layer;
        // ImageDecrease and ImageIncrease raise these events, so all images are hidden at zero and
        // shown again on the way up.
        this.ValueToMin += new MultipleBar.ValueChangeHandle(this.OnCurValueToZero);
        this.ValueFromMin += new MultipleBar.ValueChangeHandle(this.OnCurValueFromZero);
    }

    private void OnDestroy()
    {
        // Removing a new delegate works because delegate equality compares target and method.
        this.ValueToMin -= new MultipleBar.ValueChangeHandle(this.OnCurValueToZero);
        this.ValueFromMin -= new MultipleBar.ValueChangeHandle(this.OnCurValueFromZero);
    }

    private IEnumerator ImageDecrease(float _tarValue)
    {
        float targetValue = _tarValue;
        float difference = Mathf.Abs(this.curValue - targetValue);
        // Speed is set so the whole drop takes reduceTime01 seconds: 100 to 40 with 0.2 s moves
        // 300 units per second.
        float speed = difference / this.reduceTime01;
        while (this.curValue > targetValue)
        {
            // The index is taken before the step and compared with the one after it, so a frame
            // that crosses several boundaries calls ChangeImage once for each: with 4 segments of
            // 100, going from 60 to 20 moves from index 2 to 0, which makes two calls.
            int lastIndex = Mathf.FloorToInt(this.curValue / this.maxValue * this.sliderCount - 1E-05f);
            this.curValue -= speed * Time.deltaTime;
            if (this.curValue < targetValue)
            {
                this.curValue = targetValue;
            }
            float progress = this.curValue / this.maxValue * this.sliderCount;
            progress -= 1E-05f;
            // Truncation, not floor, keeps the index at 0 when curValue reaches 0 and progress is
            // slightly negative.
            int curIndex = (int)progress;
            if (curIndex < lastIndex)
            {
                int changeCount = lastIndex - curIndex;
                for (int i = 0; i < changeCount; i++)
                {
                    this.ChangeImage(MultipleBar.TransformationType.DECREASE);
                }
            }
            float fill = progress - curIndex;
            this.imageFore.fillAmount = fill;
            this.ShowValue(this.curValue, this.maxValue);
            yield return null;
        }
        // Above zero the trail starts catching up to the front; at zero ValueToMin fires and its
        // handler hides all images.
        if (this.curValue > 0f)
        {
            this.StopCoroutine("SlowMotionAnimation");
            this.StartCoroutine("SlowMotionAnimation");
        }
        else if (this.onValueToMin != null)
        {
            this.onValueToMin();
        }
    }

    private IEnumerator SlowMotionAnimation()
    {
        float progress = this.curValue / this.maxValue * this.sliderCount;
        progress -= 1E-05f;
        int index = Mathf.FloorToInt(progress);
        float targetFill = progress - index;
        float fill = this.imageTransition.fillAmount;
        // A trail below the target restarts from full, so it still sweeps down to the target
        // instead of jumping up to it.
        if (fill < targetFill)
        {
            fill = 1f;
        }
        float difference = Mathf.Abs(fill - targetFill);
        // Same timing rule as the main decrease: a trail at 0.9, a target of 0.4 and reduceTime02
        // of 0.2 give 2.5 fill per second.
        float speed = difference / this.reduceTime02;
        while (fill > targetFill)
        {
            fill -= speed * Time.deltaTime;
            if (fill < targetFill)
            {
                fill = targetFill;
            }
            this.imageTransition.fillAmount = fill;
            yield return null;
        }
    }

    private IEnumerator ImageIncrease(float _tarValue)
    {
        // Coming up from zero, ValueFromMin reactivates the images before any fill is drawn.
        if (this.curValue < 1E-05f && this.onValueFromMin != null)
        {
            this.onValueFromMin();
        }
        float targetValue = _tarValue;
        float difference = Mathf.Abs(this.curValue - targetValue);
        float speed = difference / this.elongateTime01;
        while (this.curValue < targetValue)
        {
            int lastIndex = Mathf.FloorToInt(this.curValue / this.maxValue * this.sliderCount - 1E-05f);
            this.curValue += speed * Time.deltaTime;
            if (this.curValue > targetValue)
            {
                this.curValue = targetValue;
            }
            float progress = this.curValue / this.maxValue * this.sliderCount;
            // A value exactly on a boundary still counts as the lower segment full: 75 of 100 over
            // 4 gives 2.999999, index 2, fill almost 1.
            progress -= 1E-06f;
            int curIndex = Mathf.FloorToInt(progress);
            if (curIndex > lastIndex)
            {
                int changeCount = curIndex - lastIndex;
                for (int i = 0; i < changeCount; i++)
                {
                    this.ChangeImage(MultipleBar.TransformationType.INCREASE);
                }
            }
            float fill = progress - curIndex;
            this.imageFore.fillAmount = fill;
            this.ShowValue((int)this.curValue, (int)this.maxValue);
            yield return null;
        }
        // Reaching max within 1e-5 fires ValueToMax; the trail then snaps to the front, as
        // increases leave no trail.
        if (this.curValue - this.maxValue > -1E-05f && this.onValueToMax != null)
        {
            this.onValueToMax();
        }
        this.imageTransition.fillAmount = this.imageFore.fillAmount;
    }

    private string CalculateSpriteID(int _count)
    {
        // Segment 1 and single-ID arrays use the first ID, and higher segments cycle through the
        // rest: with four IDs, segment 5 gives 5 % 3 = 2, which is ID 2, and segment 3 gives
        // remainder 0, which maps to ID 3.
        if (_count == 1 || this.spriteIDs.Length == 1)
        {
            return this.spriteIDs[0];
        }
        int spriteIndex = _count % (this.spriteIDs.Length - 1);
        spriteIndex = ((spriteIndex != 0) ? spriteIndex : (this.spriteIDs.Length - 1));
        return this.spriteIDs[spriteIndex];
    }

    /// <summary>
    /// Runs after curValue has passed a boundary; rather than re-spriting the front, it promotes
    /// the back image to front by swapping the two references and prepares the old front as the new
    /// back.
    /// </summary>
    private void ChangeImage(MultipleBar.TransformationType _type)
    {
        int surplusBars = this.CalculateSurplusBar();
        this.ShowSurplusBar(surplusBars);
        // surplusBars is the bar count after the crossing; at zero only the trail is hidden.
        if (surplusBars == 0)
        {
            this.imageTransition.gameObject.SetActive(false);
        }
        else
        {
            // Moving the transition and then the back to the end of the sibling list draws the old
            // back on top, where it becomes the front after the swap; the old front, set full,
            // takes the sprite of the segment below, or fill 0 when none is left.
            if (_type == MultipleBar.TransformationType.DECREASE)
            {
                this.imageTransition.transform.SetAsLastSibling();
                this.imageBack.transform.SetAsLastSibling();
                this.imageFore.fillAmount = 1f;
                this.imageTransition.fillAmount = 1f;
                if (surplusBars - 1 <= 0)
                {
                    this.imageFore.fillAmount = 0f;
                }
                else
                {
                    RefIcon.SetSprite(this.imageFore, this.CalculateSpriteID(surplusBars - 1));
                }
            }
            else if (_type == MultipleBar.TransformationType.INCREASE)
            {
                // The old back, emptied and given the new top segment's sprite, moves on top and
                // becomes the front; the old front, full, becomes the back beneath it.
                this.imageBack.fillAmount = 0f;
                this.imageFore.fillAmount = 1f;
                this.imageTransition.fillAmount = 0f;
                this.imageTransition.transform.SetAsLastSibling();
                this.imageBack.transform.SetAsLastSibling();
                // On reaching a second segment, the image about to become the front is made
                // active.
                if (surplusBars == 2)
                {
                    this.imageBack.gameObject.SetActive(true);
                }
                RefIcon.SetSprite(this.imageBack, this.CalculateSpriteID(surplusBars));
            }
            UnityEngine.UI.Image image = this.imageBack;
            this.imageBack = this.imageFore;
            this.imageFore = image;
            // The trail takes the front's overrideSprite so that it matches the segment now on
            // top.
            this.imageTransition.overrideSprite = this.imageFore.overrideSprite;
        }
    }

    /// <summary>
    /// Counts segments that are partly or fully filled, and an exact boundary counts as the lower
    /// one: over 4 segments of 100, 60 gives 2.4 and so 3, 75 gives 2.99999 and so 3, and exactly 0
    /// gives 0.
    /// </summary>
    private int CalculateSurplusBar()
    {
        int result;
        if (this.curValue == 0f)
        {
            result = 0;
        }
        else
        {
            result = (int)(this.curValue / this.maxValue * this.sliderCount - 1E-05f) + 1;
        }
        return result;
    }

    private void ShowSurplusBar(int _count)
    {
        if (this.isShowBarSurplus)
        {
            this.txtBarSurplus.text = StringUtil.StringBuild(new object[]
            {
                "×",
                _count
            });
        }
    }

    /// <summary>
    /// Both numbers are cut to whole values, so 59.7 of 100 is shown as 59 and 100.
    /// </summary>
    private void ShowValue(float _curValue, float _maxValue)
    {
        if (this.isShowValue)
        {
            this.txtValueDisplay.text = StringUtil.StringBuild(new object[]
            {
                (int)_curValue,
                "/",
                (int)_maxValue
            });
        }
    }

    /// <summary>
    /// ValueToMin handler: updates the remaining count and hides all three images.
    /// </summary>
    private void OnCurValueToZero()
    {
        this.ShowSurplusBar(this.CalculateSurplusBar());
        this.imageFore.gameObject.SetActive(false);
        this.imageTransition.gameObject.SetActive(false);
        this.imageBack.gameObject.SetActive(false);
    }

    /// <summary>
    /// ValueFromMin handler: shows all images and puts the front last, so it is drawn above the
    /// trail.
    /// </summary>
    private void OnCurValueFromZero()
    {
        this.ShowSurplusBar(this.CalculateSurplusBar());
        this.imageFore.gameObject.SetActive(true);
        this.imageTransition.gameObject.SetActive(true);
        this.imageBack.gameObject.SetActive(true);
        this.imageTransition.transform.SetAsLastSibling();
        this.imageFore.transform.SetAsLastSibling();
    }
}
