/*
 * The ball on the "Ball" object. x, y and z are its position in pitch coordinates (the transform's
 * world position); accX/accY/accZ its velocity in units per second; preview the predicted path, one
 * entry per frame (entry 0 is the ball now). fixedPos pins it (at feet or hands) while not zero.
 * Each physics step it flies under gravity, bounces on the lawn, rolls out, hits the posts and the
 * crossbar, is caught by the net behind the goal line and turned back by the fence around the pitch.
 */
using UnityEngine;

public class Ball : MonoBehaviour
{
    public const int kPreviewFrames = 60;

    const float kGravity = 9.81f;
    const float kRollFriction = 0.9f;
    const float kPostRadius = 0.12f;

    public Transform shadow1;

    public AudioClip audioClipBallKick;
    public AudioClip audioClipBallBounce;
    public AudioClip audioClipBallPole;
    public AudioClip audioClipBallFence;
    public AudioClip audioClipBallStop;
    public AudioClip audioClipBallNet;

    [HideInInspector] public float accX, accY, accZ;
    [HideInInspector] public Vector3 accPrev;
    [HideInInspector] public Vector3 dir;
    [HideInInspector] public float speed;
    [HideInInspector] public float flyTime;
    [HideInInspector] public bool bounce;
    [HideInInspector] public bool hitPole;
    [HideInInspector] public bool hideTrail;
    [HideInInspector] public Vector3 fixedPos;
    [HideInInspector] public float fixedHeight;
    [HideInInspector] public Vector3 posOverGoalLine;
    [HideInInspector] public Vector3 pos3dPrev;
    [HideInInspector] public Vector3[] preview = new Vector3[kPreviewFrames];

    private bool playback;

    public float x { get { return transform.position.x; } set { transform.SetX(value); } }
    public float y { get { return transform.position.y; } set { transform.SetY(value); } }
    public float z { get { return transform.position.z; } set { transform.SetZ(value); } }

    public void Reset(float x, float y, float z)
    {
        transform.position = new Vector3(x, y, z);
        SetAcceleration(0f, 0f, 0f);
        accPrev = Vector3.zero;
        speed = 0f;
        flyTime = 0f;
        bounce = false;
        pos3dPrev = transform.position;
        posOverGoalLine = transform.position;
        for (int i = 0; i < preview.Length; i++)
        {
            preview[i] = transform.position;
        }
    }

    public void SetAcceleration(float x, float y, float z)
    {
        accX = x;
        accY = y;
        accZ = z;
    }

    public void SetTexture(Texture texture)
    {
        GetComponentInChildren<MeshRenderer>().material.mainTexture = texture;
    }

    // A flat pass (high: lofted, landing at the target) that still rolls at 6 + 6·power when it
    // reaches the target; kick is false for a throw.
    public void PassTo(float x, float z, float power, bool high, bool kick)
    {
        Vector3 to = new Vector3(x - this.x, 0f, z - this.z);
        float d = to.magnitude;
        if (high)
        {
            Launch(to, d, d / (12f + 14f * power), 0f);
        }
        else
        {
            Vector3 v = to.normalized * (kRollFriction * d + 6f + 6f * power);
            SetAcceleration(v.x, kick ? 0f : 2f, v.z);
        }
        Kicked(kick);
    }

    // A high ball or clearance landing at the target.
    public void PassHigh(float x, float z, float power)
    {
        Vector3 to = new Vector3(x - this.x, 0f, z - this.z);
        float d = to.magnitude;
        Launch(to, d, Mathf.Max(1f, d / (10f + 10f * power)), 0f);
        Kicked(true);
    }

    // A cross that reaches the target at head height (lower for an overhead kick).
    public void PassHeader(float x, float z, bool fallrueck)
    {
        Vector3 to = new Vector3(x - this.x, 0f, z - this.z);
        float d = to.magnitude;
        Launch(to, d, 0.9f + d / 40f, fallrueck ? Game.CHESTY : Game.HEADY);
        Kicked(true);
    }

    // A shot at (x, z) on the goal line: flat and hard, a far shot higher up, a lob over the keeper.
    public void ShotTo(float x, float z, float power, bool far, bool lob)
    {
        Vector3 to = new Vector3(x - this.x, 0f, z - this.z);
        float d = to.magnitude;
        float height = lob ? Game.GOALY * 0.8f : (far ? Random.Range(1.2f, Game.GOALY * 0.8f) : Random.Range(0.1f, 1.4f));
        Launch(to, d, d / (lob ? 12f + 6f * power : 20f + 18f * power), height);
        Kicked(true);
    }

    // Sets the velocity that reaches the horizontal distance d along to in time t at the given height.
    private void Launch(Vector3 to, float d, float t, float height)
    {
        t = Mathf.Max(t, 0.05f);
        Vector3 v = to.normalized * (d / t);
        SetAcceleration(v.x, (height - y + 0.5f * kGravity * t * t) / t, v.z);
    }

    private void Kicked(bool kick)
    {
        fixedPos = Vector3.zero;
        flyTime = 0f;
        bounce = false;
        hitPole = false;
        if (kick)
        {
            Game.PlayRecordableAudioClip(audioClipBallKick, transform.position);
        }
    }

    public void OnPlayback(bool playbackMode)
    {
        playback = playbackMode;
    }

    void FixedUpdate()
    {
        if (playback)
        {
            return;
        }
        float dt = Time.fixedDeltaTime;
        Vector3 pos = transform.position;
        Vector3 vel = new Vector3(accX, accY, accZ);
        accPrev = vel;
        pos3dPrev = pos;
        if (fixedPos != Vector3.zero)
        {
            Vector3 pinned = new Vector3(fixedPos.x, fixedHeight, fixedPos.z);
            vel = (pinned - pos) / dt;
            pos = pinned;
        }
        else
        {
            flyTime += dt;
            Step(ref pos, ref vel, dt, true);
        }
        if (Mathf.Abs(pos.x) <= Game.HALFX + Game.BALL_R)
        {
            posOverGoalLine = pos;
        }
        else if (Mathf.Abs(pos3dPrev.x) <= Game.HALFX + Game.BALL_R)
        {
            float f = (Game.HALFX + Game.BALL_R - Mathf.Abs(pos3dPrev.x)) / Mathf.Max(0.0001f, Mathf.Abs(pos.x - pos3dPrev.x));
            posOverGoalLine = Vector3.Lerp(pos3dPrev, pos, f);
        }
        transform.position = pos;
        SetAcceleration(vel.x, vel.y, vel.z);
        speed = vel.magnitude;
        Vector3 flat = new Vector3(vel.x, 0f, vel.z);
        if (flat.magnitude > 0.01f)
        {
            dir = flat.normalized;
            transform.rotation = Quaternion.AngleAxis(flat.magnitude * dt * Mathf.Rad2Deg / Game.BALL_R, Vector3.Cross(Vector3.up, dir)) * transform.rotation;
        }
        if (shadow1 != null)
        {
            shadow1.position = new Vector3(pos.x, 0.01f, pos.z);
        }
        Vector3 p = pos, v = vel;
        preview[0] = p;
        for (int i = 1; i < preview.Length; i++)
        {
            Step(ref p, ref v, dt, false);
            preview[i] = p;
        }
    }

    // One physics step of a free ball; sounds and flags only for the real ball, not the preview.
    private void Step(ref Vector3 pos, ref Vector3 vel, float dt, bool real)
    {
        Vector3 from = pos;
        bool onGround = pos.y <= 0f && vel.y <= 0f;
        if (onGround)
        {
            vel.y = 0f;
            pos.y = 0f;
            float f = Mathf.Exp(-kRollFriction * dt);
            vel.x *= f;
            vel.z *= f;
            if (new Vector2(vel.x, vel.z).magnitude < 0.3f)
            {
                vel.x = vel.z = 0f;
            }
        }
        else
        {
            vel.y -= kGravity * dt;
        }
        pos += vel * dt;
        if (pos.y < 0f)
        {
            pos.y = 0f;
            if (vel.y < -2f)
            {
                vel.y *= -0.5f;
                vel.x *= 0.8f;
                vel.z *= 0.8f;
                if (real)
                {
                    bounce = true;
                    Game.PlayRecordableAudioClip(audioClipBallBounce, pos, Mathf.Clamp01(-vel.y / 10f));
                }
            }
            else
            {
                vel.y = 0f;
            }
        }
        Goalposts(from, ref pos, ref vel, real);
        Nets(from, ref pos, ref vel, real);
    }

    // Posts at z = ±GOALZ and the crossbar at GOALY, on both goal lines. They turn a ball that moves
    // towards the goal line; one that moves away or rests by them is left to play.
    private void Goalposts(Vector3 from, ref Vector3 pos, ref Vector3 vel, bool real)
    {
        float line = Game.HALFX * Mathf.Sign(pos.x);
        float reach = Game.BALL_R + kPostRadius;
        if ((pos.x - from.x) * (line - from.x) <= 0f || (from.x - line) * (pos.x - line) > 0f && Mathf.Abs(pos.x - line) > reach)
        {
            return;
        }
        bool post = pos.y < Game.GOALY && Mathf.Abs(Mathf.Abs(pos.z) - Game.GOALZ) < reach;
        bool bar = Mathf.Abs(pos.z) < Game.GOALZ && Mathf.Abs(pos.y - Game.GOALY) < reach;
        if (!post && !bar)
        {
            return;
        }
        pos.x = from.x;
        vel.x *= -0.6f;
        if (post)
        {
            vel.z *= 0.8f;
        }
        else
        {
            vel.y = -vel.y * 0.5f;
        }
        if (real)
        {
            hitPole = true;
            Game.PlayRecordableAudioClip(audioClipBallPole, pos);
        }
    }

    // Behind a goal line the net holds a ball that went in; elsewhere the fence around the pitch
    // turns the ball back.
    private void Nets(Vector3 from, ref Vector3 pos, ref Vector3 vel, bool real)
    {
        bool inGoal = Mathf.Abs(from.x) > Game.HALFX + Game.BALL_R && Mathf.Abs(from.z) < Game.GOALZ && from.y < Game.GOALY;
        if (inGoal)
        {
            bool hit = false;
            if (Mathf.Abs(pos.x) > Game.MAXXGOAL)
            {
                pos.x = Game.MAXXGOAL * Mathf.Sign(pos.x);
                vel.x *= -0.1f;
                hit = true;
            }
            if (Mathf.Abs(pos.z) > Game.GOALZ - Game.BALL_R)
            {
                pos.z = (Game.GOALZ - Game.BALL_R) * Mathf.Sign(pos.z);
                vel.z *= -0.1f;
                hit = true;
            }
            if (pos.y > Game.GOALY - Game.BALL_R)
            {
                pos.y = Game.GOALY - Game.BALL_R;
                vel.y *= -0.1f;
                hit = true;
            }
            if (hit)
            {
                vel.x *= 0.3f;
                vel.z *= 0.3f;
                if (real && new Vector3(vel.x, vel.y, vel.z).magnitude > 1f)
                {
                    Game.PlayRecordableAudioClip(audioClipBallNet, pos);
                }
            }
            return;
        }
        bool fence = false;
        if (Mathf.Abs(pos.x) > Game.MAXX)
        {
            pos.x = Game.MAXX * Mathf.Sign(pos.x);
            vel.x *= -0.3f;
            fence = true;
        }
        if (Mathf.Abs(pos.z) > Game.MAXZ)
        {
            pos.z = Game.MAXZ * Mathf.Sign(pos.z);
            vel.z *= -0.3f;
            fence = true;
        }
        if (fence && real)
        {
            Game.PlayRecordableAudioClip(audioClipBallFence, pos);
        }
    }
}
