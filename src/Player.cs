/*
 * Drives the player body through a catch-and-release swing run. Update reads the mouse button: a
 * press attaches a DistanceJoint2D to the obstacle offered by obstacleMaker, holding pulls the
 * body along while the rope is drawn, and letting go releases it. A collision ends the run as
 * either a clear, which times the run and glides the body into the goal through _Goal, or a game
 * over, and raises the matching event. Each catch also samples velocity across three frames in
 * ShowSmooth to count a streak of smooth catches for ScoreEffect. Input and collisions are ignored
 * until GameStart has been called.
 */
using System;
using System.Collections;
using UnityEngine;

public class Player : MonoBehaviour
{
    [SerializeField] private ObstacleMaker obstacleMaker;
    [SerializeField] private ScoreEffect scoreEffect;
    [SerializeField] private TrailRenderer trailRenderer;
    [SerializeField] private SpriteRenderer playerSprite;
    [SerializeField] private SpriteRenderer flagSprite;

    public event Action OnGameClear;
    public event Action OnGameOver;
    public event Action OnGoalStop;
    public event Action OnCatchStar;

    /// <summary>
    /// Obstacle currently held; a non-null value is what isCatching tests, and it is set and
    /// cleared together with the joint.
    /// </summary>
    Obstacle catchingObstacle;
    private bool isCatching { get { return catchingObstacle != null; } }

    private Rigidbody2D rigid;
    private DistanceJoint2D joint;
    LineRenderer lineRenderer;

    bool isGameStarted = false;
    private bool isGameOver;
    private bool isGameClear;
    /// <summary>
    /// Starts at -1 so bar index 0 can be caught; CatchObstacle refuses any index not greater than
    /// this, so each bar is caught at most once.
    /// </summary>
    int lastCatchedBarNumber = -1;

    float startTime;
    float endTime;

    /// <summary>
    /// endTime is only set in GameClear, so this is meaningful only after a clear.
    /// </summary>
    public float ClearSeconds { get { return endTime - startTime; } }

    /// <summary>
    /// Length of the current streak of smooth catches; MaxSmoothCount keeps the longest streak
    /// seen.
    /// </summary>
    int continueSuccessCount = 0;
    public int MaxSmoothCount { get; set; }

    void Awake()
    {
        rigid = GetComponent<Rigidbody2D>();
        // Kinematic with the joint, trail and flag off keeps the body still and plain until
        // GameStart.
        rigid.isKinematic = true;

        joint = GetComponent<DistanceJoint2D>();
        joint.enabled = false;

        trailRenderer.enabled = false;
        flagSprite.enabled = false;

        lineRenderer = GetComponent<LineRenderer>();
    }

    public void SetSkin(Sprite sprite)
    {
        playerSprite.sprite = sprite;
    }

    public void SetTrail(Gradient gradient)
    {
        trailRenderer.colorGradient = gradient;
    }

    public void GameStart()
    {
        rigid.isKinematic = false;
        // Switching to dynamic with an up-and-right velocity and a small negative spin launches
        // the body; startTime anchors ClearSeconds.
        rigid.velocity = new Vector2(5.5f, 13.0f);
        rigid.AddTorque(-0.05f, ForceMode2D.Impulse);
        isGameStarted = true;
        startTime = Time.time;
    }

    public void GameClear()
    {
        endTime = Time.time;
        OnGameClear();

        StartCoroutine(_Goal());
    }

    IEnumerator _Goal()
    {
        Goal goal = FindObjectOfType<Goal>();

        // Steers toward the goal for at most half a second. The x gap is capped at 2, so x speed
        // tops out at 5: a goal 4 units ahead gives diff.x 2 and velocity.x 5. The loop stops once
        // within 0.1 in x or at the deadline.
        float deadline = Time.time + 0.5f;
        Vector3 diff;
        do
        {
            diff = goal.transform.position - transform.position;
            diff.x = Mathf.Min(diff.x, 2);
            rigid.velocity = diff * 2.5f;

            yield return null;
        } while (diff.x > 0.1f && Time.time < deadline);

        rigid.velocity = Vector2.zero;
        rigid.angularVelocity = 0;

        OnGoalStop();

        // After stopping, rotation is slerped back to upright over 0.5 seconds, then set exactly
        // to zero to remove any leftover error.
        Quaternion from = transform.rotation, to = Quaternion.identity;

        yield return LerpUtil.Lerp(0.5f, t => transform.rotation = Quaternion.Slerp(from, to, t));
        transform.eulerAngles = Vector3.zero;
        rigid.velocity = Vector2.zero;
        rigid.angularVelocity = 0;

        yield return null;

        // Freezing rotation once upright keeps the body from tipping while it settles; the wait
        // below ends when speed falls under 0.1 (squared 0.01).
        rigid.constraints = RigidbodyConstraints2D.FreezeRotation;

        yield return new WaitUntil(() => rigid.velocity.sqrMagnitude < 0.01f);

        ExcellentResult.Instance.OnGoalStop();
    }

    public bool IsGoalJumping { get; private set; }

    public IEnumerator GoalJump()
    {
        rigid.isKinematic = false;

        IsGoalJumping = true;
        // Never ends on its own: an upward impulse every half second until the caller stops the
        // coroutine.
        while (true)
        {
            rigid.AddForce(new Vector2(0, 2.5f), ForceMode2D.Impulse);
            yield return new WaitForSeconds(0.5f);
        }
    }

    public IEnumerator GoalFlag()
    {
        // A y angle of 90 or less puts the flag 0.25 to the right of the body, otherwise 0.25 to
        // the left, one unit up.
        float dx = transform.eulerAngles.y <= 90f ? 0.25f : -0.25f;
        Vector3 startPos = flagSprite.transform.position;
        Vector3 endPos = transform.position + new Vector3(dx, 1.0f);
        Quaternion startRot = flagSprite.transform.rotation;
        Quaternion endRot = Quaternion.identity;

        rigid.isKinematic = false;
        flagSprite.enabled = true;
        yield return LerpUtil.Lerp(0.25f, t =>
        {
            flagSprite.transform.position = Vector3.Lerp(startPos, endPos, t);
            flagSprite.transform.rotation = Quaternion.Lerp(startRot, endRot, t);
        });
    }

    void Update()
    {
        if (!isGameStarted)
        {
            return;
        }

        if (isGameOver || isGameClear)
        {
            // Once the run has ended, any held obstacle is dropped so the joint stops steering the
            // body.
            if (isCatching)
            {
                ReleaseObstacle();
            }

            return;
        }

        // Move runs only on frames the button is held with a catch in place; on the press frame
        // itself isCatching is still false, so the pull starts next frame.
        if (isCatching && Input.GetMouseButton(0))
        {
            Move();
        }

        if (Input.GetMouseButtonDown(0))
        {
            // IsCatchable gates the attempt, but CatchObstacle can still refuse a bar already
            // caught.
            if (obstacleMaker.IsCatchable(transform.position))
            {
                CatchObstacle(obstacleMaker.GetNextObstacle(transform.position));
            }
        }

        if (isCatching && Input.GetMouseButtonUp(0))
        {
            ReleaseObstacle();
        }
    }

    void ReleaseObstacle()
    {
        // Clears the joint, rope line and held obstacle, then replaces any spin with a fixed
        // positive spin impulse.
        joint.enabled = false;
        joint.connectedBody = null;
        catchingObstacle = null;
        lineRenderer.positionCount = 0;

        SoundManager.Instance.Release.Play();

        rigid.angularVelocity = 0;
        rigid.AddTorque(0.25f, ForceMode2D.Impulse);
    }

    void Move()
    {
        // Adding 15% of the current velocity as force each frame speeds the swing along its own
        // direction.
        rigid.AddForce(rigid.velocity * 0.15f);

        Vector3 p1 = transform.position;
        Vector3 p2 = catchingObstacle.CatchPoint.transform.position;
        // The rope starts 5% of the way from the body toward the catch point, so it is drawn from
        // just off the body.
        Vector3 p = Vector3.Lerp(p1, p2, 0.05f);

        lineRenderer.positionCount = 2;
        lineRenderer.SetPosition(0, p);
        lineRenderer.SetPosition(1, p2);

        Vector3 next = transform.eulerAngles;
        // Atan2 gives the direction to the catch point measured from +x; subtracting 90 turns the
        // body's local up toward it. A catch point straight above gives 90 - 90 = 0.
        next.z = Mathf.Atan2(p2.y - p1.y, p2.x - p1.x) * Mathf.Rad2Deg - 90;
        transform.eulerAngles = next;
    }

    void CatchObstacle(Obstacle obstacle)
    {
        if (lastCatchedBarNumber >= obstacleMaker.CurrentIndex)
        {
            return;
        }

        lastCatchedBarNumber = obstacleMaker.CurrentIndex;

        // Started before the joint attaches, so ShowSmooth's first sample is the velocity just
        // before the catch.
        StartCoroutine(ShowSmooth());

        joint.connectedBody = obstacle.CatchPoint;
        joint.enabled = true;
        catchingObstacle = obstacle;
        trailRenderer.enabled = true;
        obstacle.Catch();

        SoundManager.Instance.Kaze.Play();
        SoundManager.Instance.Success.Play();
    }

    IEnumerator ShowSmooth()
    {
        Vector2 from = rigid.velocity;
        yield return null;
        yield return null;
        yield return null;
        Vector2 to = rigid.velocity;

        float angle = Vector3.Angle(from, to);
        // Velocity turning by less than 25 degrees across the three frames counts as smooth and
        // extends the streak; anything else resets it to zero.
        if (angle < 25)
        {
            continueSuccessCount++;

            MaxSmoothCount = Mathf.Max(continueSuccessCount, MaxSmoothCount);
        }
        else
        {
            continueSuccessCount = 0;
        }

        scoreEffect.ShowSmooth(continueSuccessCount);
    }

    void OnCollisionEnter2D(Collision2D collision)
    {
        if (!isGameStarted || isGameOver || isGameClear)
        {
            return;
        }

        // Contact with the object named "StartPoint" neither ends the run nor turns off the trail.
        if (collision.gameObject.name == "StartPoint")
        {
            return;
        }

        trailRenderer.enabled = false;

        var goal = collision.gameObject.GetComponent<Goal>();
        if (goal != null)
        {
            isGameClear = true;
            GameClear();
        }
        else
        {
            var anotherGoal = collision.gameObject.GetComponent<AnotherGoal>();
            if (anotherGoal != null)
            {
                // Reaching this object stores a 1 under its UnlockKey in PlayerPrefs, but the run
                // still ends as a game over.
                PlayerPrefs.SetInt(anotherGoal.UnlockKey, 1);
            }

            isGameOver = true;
            OnGameOver();
        }
    }

    void OnTriggerEnter2D(Collider2D collision)
    {
        if (collision.gameObject.GetComponent<Star>())
        {
            // A star is only removed and scored when OnCatchStar has a subscriber.
            if (OnCatchStar != null)
            {
                Destroy(collision.gameObject);

                SoundManager.Instance.GetStar.Play();

                OnCatchStar();
            }
        }
    }
}
