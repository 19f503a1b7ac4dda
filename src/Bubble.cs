/*
 * Holds the state of one board piece: its type, grid cell, many per-piece flags read by
 * GameController, and a small hit nudge animation. Initilize places the piece and fixes its rest
 * position, and InitializeGimmick may then add hit points and a sub-colour. The two break checks
 * and NormalBubbleCheck let callers sort pieces by type. HitMoveSet starts a nudge that
 * HitMoveCheck plays out each time it is called.
 */
using UnityEngine;

public class Bubble : MonoBehaviour {

    /// <summary>
    /// Values are implicit from 0 in declaration order, so the numbered notes match the integers
    /// that Initilize casts from.
    /// </summary>
    public enum BubbleType
    {
        None,               //0.消せない石
        Green,              //1.緑
        Yellow,             //2.黄
        Red,                //3.赤
        Purple,             //4.紫
        Blue,               //5.青
        LightBlue,          //6.水色
        Rotate,             //7.回転しているアイテム
        BreakRound,         //8.周囲を焼きます
        BreakSideAll,       //9.縦横を焼き払います
        ChangeColorRound,   //10.色変えロールケーキ
        Invisible,          //11.見えない状態からロールケーキの一個分の周囲
        Unrivaled,          //12.色変えロールケーキをクリックした時のあだ名
        HitBreak,           //13.上から落下させると発動するボム
        EnduranceAll,       //14.落下させると全ての石に発動する
        EnduranceColor,     //15.落下させると様々な色になる
        RotateRight,        //16.右回転
        RotateLeft,         //17.左回転
        ChangeColorMyself,  //18.あめ
        Infection,          //19.感染
        ClearGrowth,        //20.成長型ロールケーキ
        Adhesion,           //21.くっつロールケーキ
        ClearDrop,          //22.正解ロールケーキ
        ClearColor,         //23.色消しロールケーキ
        Needle,             //24.針
        /// <summary>
        /// Non equals Rotate (7), so NormalBubbleCheck counts only values 0 to 6 as normal,
        /// including None.
        /// </summary>
        Non = Rotate,       //通常色(NormalBubbleCheck)の境界
        /// <summary>
        /// Special is set to 10, so it compares equal to ChangeColorRound.
        /// </summary>
        Special = 10,       //10.特殊弾(貫通弾と同じ属性値)
	};

    //----- meta -----
    [Header("----- meta -----")]
	public SpriteRenderer spriteRenderer;
    public GameController gameController;
    public Rigidbody rigidBody;
    public SphereCollider sphereCollider;
    public Animator animator;

    //----- parameter -----
    public BubbleType bubbleType;
    public int PositionX;
    public int PositionY;
    public bool hitFlg;
    public bool deleteCheckFlg;
    public bool gimmickDeleteCheckFlg;
    public bool breakFlg;
    public bool dropCheckFlg;
    public bool dropFlg;
    public bool noneFlg;
    bool destroyFlg;		//bubbleを現在破壊しているかどうかフラグ
    public bool levitation;
    public int hitPoint;
    public int colorSubType;
    public bool hitPointCheck;
    public bool infectionCheck;
    public bool clearDropSub;
    public int clearDropType;
    public int clearDropIndex;
    public bool clearGrowthSub;
    public int clearGrowthIndex;
    public Bubble originalGrowth;
    public bool nextGrowthFlg;
    public GameObject growthObject;

    public float deletePosition;
    public bool invisible;
    public bool invisibleDeleted;       //Invisible用フラグ

    //----- parameter -----
    public GameObject releifEffectTemp;
    public int releifEffectType;
    public bool turnEffectFlg;
	public bool needleEraseFlg;

    //----- porducer-----
    public bool itemColorChangeClickFlg;
    //----- guide-----
    public bool guideCheckedFlg;
    public bool guideRestFlg;

    //----- effect -----
    public GameObject normalEffect1;
    public GameObject normalEffect2;

    Vector3 firstLocalPositon = new Vector3();
    Vector3 targetLocalPositon = new Vector3();

    bool hitMoveStartFlg;
    bool hitMoveReturnFlg;

    float hitMoveSpeedCorrect = 1;

    public ChangeColorMyselfEffect changeColorMyselfEffectNormal;
    public ChangeColorMyselfEffect changeColorMyselfEffectChange;

    public BubbleType oldBubbleType = new BubbleType();
    public bool autoClearEvaulted;

    /// <summary>
    /// type is cast straight to BubbleType; x and y become the grid cell used by
    /// ItemColorChangeButton.
    /// </summary>
    public void Initilize(Sprite sprite, int type, int x, int y)
    {
        spriteRenderer.sprite = sprite;
        bubbleType = (BubbleType)type;
        PositionX = x;
        PositionY = y;
        hitFlg = false;
        breakFlg = false;


        // Rotate and Adhesion pieces start with levitation set; other types keep whatever value
        // the field already had.
        if (bubbleType == BubbleType.Rotate || bubbleType == BubbleType.Adhesion)
            levitation = true;

        if (bubbleType == BubbleType.Rotate)
        {
            // Rotate pieces start with their sprite hidden.
            spriteRenderer.enabled = false;
        }

        // This rest position is where the first nudge returns to.
        firstLocalPositon = transform.localPosition;
    }

    /// <summary>
    /// A null sprite hides the renderer and keeps the old sprite; otherwise the sprite is replaced.
    /// </summary>
    public void InitializeGimmick(Sprite sprite, int hp, int ct)
    {
        if (sprite == null)
        {
            spriteRenderer.enabled = false;
        }
        else
        {
            spriteRenderer.sprite = sprite;
        }

        hitPoint = hp;
        colorSubType = ct;

        // Only a main ClearDrop piece (not a sub piece) whose clearDropType is not 1 gets its
        // sprite scale reset to 1.
        if (bubbleType == BubbleType.ClearDrop && clearDropType != 1 && !clearDropSub)
        {
            spriteRenderer.gameObject.transform.localScale = Vector3.one;
        }
    }

	/// <summary>
	/// False for ClearDrop, Rotate, ClearGrowth, invisible or sub pieces, and for any piece that
	/// still has hit points left.
	/// </summary>
	public bool BreakCheck(){
		if (bubbleType == BubbleType.ClearDrop || bubbleType == BubbleType.Rotate || bubbleType == BubbleType.ClearGrowth || invisible ||
			clearDropSub || clearGrowthSub || hitPoint > 0)
			return false;
		return true;
	}

	/// <summary>
	/// Same as BreakCheck except hit points are ignored, so a piece with hitPoint 2 passes here but
	/// fails BreakCheck.
	/// </summary>
	public bool BreakCheckBreakRound(){
		if (bubbleType == BubbleType.ClearDrop || bubbleType == BubbleType.Rotate || bubbleType == BubbleType.ClearGrowth || invisible ||
			clearDropSub || clearGrowthSub)
			return false;
		return true;
	}

	public bool NormalBubbleCheck(){
		if (bubbleType < BubbleType.Rotate){
			return true;
		}
		return false;
	}

	public void ItemColorChangeButton(){
		gameController.ItemColorChangeSetButton(PositionX, PositionY);
	}


	/// <summary>
	/// Ignored for none bubbles; saves the current position so the nudge returns to where it
	/// started, unless an earlier nudge is still under way and keeps its own.
	/// </summary>
	public void HitMoveSet(Vector3 moveVec, float spd){
		if (noneFlg)
			return;
		if (!hitMoveStartFlg && !hitMoveReturnFlg)
			firstLocalPositon = transform.localPosition;
		hitMoveStartFlg = true;
		targetLocalPositon = moveVec;
		hitMoveSpeedCorrect = spd;
	}

	/// <summary>
	/// Two phases: move toward the target, then back to the saved position. When the first phase
	/// ends, the return phase starts in the same call. Step is 0.45 units per second divided by
	/// spd; with spd 0.5 that is 0.9 units per second, about 0.015 per frame at 60 fps.
	/// </summary>
	public void HitMoveCheck(){
		if (!hitMoveStartFlg && !hitMoveReturnFlg)
			return;
		float hitMoveSpeed = 0.45f;
		if (hitMoveStartFlg){
			// A NaN target skips the outward move and goes straight to the return phase.
			if (Vector3.Distance(transform.localPosition, targetLocalPositon) <= 0.01f ||
				float.IsNaN(targetLocalPositon.x) ||
				float.IsNaN(targetLocalPositon.y) ||
				float.IsNaN(targetLocalPositon.z)){
				hitMoveStartFlg = false;
				hitMoveReturnFlg = true;
			}
			else
			{
				transform.localPosition = Vector3.MoveTowards(transform.localPosition, targetLocalPositon, (Time.deltaTime * hitMoveSpeed) / hitMoveSpeedCorrect);
			}
		}
		if (hitMoveReturnFlg){
			if (Vector3.Distance(transform.localPosition, firstLocalPositon) <= 0.01f){
				hitMoveReturnFlg = false;
				// Snapping to the exact rest position removes the last 0.01 of drift.
				transform.localPosition = firstLocalPositon;
			}
			else 
			{
				transform.localPosition = Vector3.MoveTowards(transform.localPosition, firstLocalPositon, (Time.deltaTime * hitMoveSpeed) / hitMoveSpeedCorrect);
			}
		}
	}

	/// <summary>
	/// Ignored until deleteCheckFlg is set. Only the first contact with a Floor-tagged object sets
	/// destroyFlg; later collisions return early.
	/// </summary>
	void OnCollisionEnter (Collision col) {
		if (!deleteCheckFlg)
			return;
		if (destroyFlg)
			return;
		if(col.gameObject.tag == "Floor"){
			destroyFlg = true;
		}
	}
}
