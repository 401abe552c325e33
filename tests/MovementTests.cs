/*
 * Exercises input and movement helpers that read Host-held keys or Module's joystick state and
 * update the floats and flags passed by pointer. Key and pad state is cleared at the end so other
 * tests start with nothing pressed.
 */
using Xunit;

public unsafe class MovementTests
{
    [Fact]
    public void KeysMapToTheHeldKeysOrThePad()
    {
        Module.UsePad = 0;
        // Holding z, up and space reports exactly indices 0, 4 and 12 as pushed.
        Host.Keys("z up space");
        Assert.Equal(new short[] { 1, 0, 0, 0, 1, 0, 0, 0, 0, 0, 0, 0, 1 },
            System.Array.ConvertAll(new short[] { 0, 1, 2, 3, 4, 5, 6, 7, 8, 9, 10, 11, 12 }, k => Module.KeyPush(k)));
        Module.UsePad = 1;
        // With the pad on, x at 1000, y at -200 and button 1's high bit set, only indices 3 and 5
        // report pushed.
        fixed (DIJOYSTATE *j = &Module.Js)
        {
            *(int *)j = 1000;
            *(int *)((byte *)j + 4) = -200;
            *((byte *)j + 48 + 1) = 128;
        }
        Assert.Equal(new short[] { 0, 0, 0, 1, 0, 1 },
            System.Array.ConvertAll(new short[] { 0, 1, 2, 3, 4, 5 }, k => Module.KeyPush(k)));
        Module.UsePad = 0;
        Module.Js = default;
        Host.Keys("");
    }

    [Fact]
    public void UpDownAndBoost()
    {
        float fz = 0, fy = -0.99F;
        short boost = 1, quick = 0;
        // Up from fy -0.99 clamps fy to -1, sets fz 0.48 and boost 3. Down then gives -0.975.
        // quick turns to 1 only once no key is held.
        Module.Up(&fz, &fy, &boost);
        Assert.Equal((0.48F, -1F, (short)3), (fz, fy, boost));
        Module.Down(&fy, 0.1F, &boost, &quick);
        Assert.Equal((-0.975F, (short)3, (short)0), (fy, boost, quick));
        boost = 0;
        Host.Keys("left");
        Module.Down(&fy, 0.1F, &boost, &quick);
        Assert.Equal(0, quick);
        Host.Keys("");
        Module.Down(&fy, 0.1F, &boost, &quick);
        Assert.Equal(1, quick);
        float b = 0.12F;
        // Booster zeroes 0.12 and brings -1 to -0.95.
        Module.Booster(&b);
        Assert.Equal(0F, b);
        b = -1F;
        Module.Booster(&b);
        Assert.Equal(-0.95F, b, 5);
    }

    [Fact]
    public void BoundOnGroundAndWall()
    {
        D3DXVECTOR3 pos = new D3DXVECTOR3 { x = 1, y = 0.1F, z = 100 }, pow = new D3DXVECTOR3 { x = -1, y = -1, z = 1 };
        // Bounce at the ground with x floor 2: position snaps to x 2, y 1, and the reflected power
        // becomes (0.64, about 0.808, 0.8). At y 50 there is no bounce.
        Assert.Equal(1, Module.Bound(&pos, &pow, 0F, 2F));
        Assert.Equal((2F, 1F), (pos.x, pos.y));
        Assert.Equal(0.64F, pow.x, 4);
        Assert.Equal(0.80784F, pow.y, 4);
        Assert.Equal(0.8F, pow.z, 4);
        pos.y = 50;
        Assert.Equal(0, Module.Bound(&pos, &pow, 0F, 2F));
    }

    [Fact]
    public void RotationWrapsAndStatusTimesOut()
    {
        float rot = 358;
        // Rotation wraps at 360: 358 + 5 gives 3, and 3 - 5 gives 358.
        Module.UpDateRot(&rot, 5);
        Assert.Equal(3F, rot, 4);
        Module.UpDateRot(&rot, -5);
        Assert.Equal(358F, rot, 4);
        short status = 7;
        Module.StatusLock = 0;
        // Status 7 at 150 starts a 500-tick lock. On the last tick the status clears, but status
        // 1000 survives when its lock ends.
        Module.StatusUpDate(&status, 150);
        Assert.Equal(500, Module.StatusLock);
        Module.StatusLock = 1;
        Module.StatusUpDate(&status, 150);
        Assert.Equal((0, 0), (status, Module.StatusLock));
        status = 1000;
        Module.StatusLock = 9;
        Module.StatusUpDate(&status, 50);
        Assert.Equal((1000, 0), (status, Module.StatusLock));
    }
}
