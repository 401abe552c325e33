/*
 * Builds frame trees and mesh containers by hand in blocks from Module's allocator and hands them
 * to the skin-mesh code. Fields are placed at D3DX frame and container offsets. A minimal
 * COM-style skin info answers the bone calls through a vtable of delegate pointers, and the test
 * counts its Release calls.
 */
using System;
using System.Runtime.InteropServices;
using Xunit;

public unsafe class FrameTests
{
    /// <summary>
    /// StdCall because the native side calls these through a COM vtable, where the object pointer
    /// comes first.
    /// </summary>
    [UnmanagedFunctionPointer(CallingConvention.StdCall)] delegate uint Count(void *o);
    [UnmanagedFunctionPointer(CallingConvention.StdCall)] delegate sbyte *Name(void *o, uint i);
    static int released;
    static readonly Count Bones = o => 1, Release = o => (uint)++released;
    static readonly Name BoneName = (o, i) => (sbyte *)Marshal.StringToHGlobalAnsi(bone);
    static string bone;

    /// <summary>A skin info with one bone: GetNumBones (slot 9), GetBoneName (15), Release (2).</summary>
    static void *SkinInfo()
    {
        // 16 pointer slots of 4 bytes each; only slots 2, 9 and 15 are filled, and the object is a
        // single 4-byte pointer to this table.
        IntPtr *vt = (IntPtr *)Marshal.AllocHGlobal(16 * 4);
        vt[2] = Marshal.GetFunctionPointerForDelegate(Release);
        vt[9] = Marshal.GetFunctionPointerForDelegate(Bones);
        vt[15] = Marshal.GetFunctionPointerForDelegate(BoneName);
        void **o = (void **)Module.@new(4);
        *o = vt;
        return o;
    }

    static byte *Block(uint size)
    {
        byte *p = (byte *)Module.@new(size);
        Module.memset(p, 0, size);
        return p;
    }

    static byte *Frame(string name, float x, float y, float z)
    {
        // 144 bytes is a derived frame: name pointer at 0, local matrix at 4, combined matrix at
        // 80.
        byte *f = Block(144);
        fixed (byte *n = Module.Ansi(name))
        {
            Module.AllocateName((sbyte *)n, (sbyte **)f);
        }
        Module.MatTrans((D3DXMATRIX *)(f + 4), x, y, z);
        return f;
    }

    [Fact]
    public void MeshBuiltOnUsedMemoryHasNoFramesToRebuildOrFree()
    {
        CSkinMesh9 *a = (CSkinMesh9 *)Module.@new(432);
        Module.memset(a, 0xCD, 432);
        // The constructor must reset every pointer in the 0xCD-filled block, or the skinning
        // change and the delete would follow garbage.
        Module.SkinMesh_Construct(a);
        Module.SkinMesh_SetSkinningMethod(a, 1);
        Module.SkinMesh_Delete(a, 1);
    }

    [Fact]
    public void FrameTreeMatricesBonesSkinningAndRelease()
    {
        CSkinMesh9 m;
        CSkinMesh9 *a = &m;
        Module.SkinMesh_Construct(a);
        byte *root = Frame("root", 1, 0, 0), arm = Frame("arm", 0, 2, 0), side = Frame("side", 0, 0, 3);
        *(byte **)(root + 76) = arm;
        *(byte **)(root + 72) = side;
        *(byte **)a = root;
        // arm is root's first child (76) and side its sibling (72), so arm's combined translation
        // adds root's x 1 to get (1,2,0), while side keeps only (0,0,3).
        Module.SkinMesh_UpdateFrameMatrices(a, (_D3DXFRAME *)root, null);
        D3DXMATRIX *armM = (D3DXMATRIX *)(arm + 80), sideM = (D3DXMATRIX *)(side + 80);
        Assert.Equal((1F, 2F, 0F), (armM->_41, armM->_42, armM->_43));
        Assert.Equal((0F, 0F, 3F), (sideM->_41, sideM->_42, sideM->_43));

        // The skinned container sits under arm's mesh pointer at 68 and links plain as its next
        // container at 32. Skin info goes at 28, the source mesh at 36, and the mesh at 8.
        byte *skinned = Block(48), plain = Block(48);
        *(byte **)(arm + 68) = skinned;
        *(byte **)(skinned + 32) = plain;
        *(void **)(skinned + 28) = SkinInfo();
        fixed (byte *f = Module.Ansi("data/enemy.x"))
        {
            Module.D3DXLoadMeshFromXA((sbyte *)f, 0, null, null, null, null, null, (ID3DXMesh **)(skinned + 36));
            Module.D3DXLoadMeshFromXA((sbyte *)f, 0, null, null, null, null, null, (ID3DXMesh **)(plain + 8));
        }
        void *plainMesh = *(void **)(plain + 8);
        bone = "arm";
        // The bone name "arm" finds that frame, and the first bone-matrix pointer at 40 is arm's
        // combined matrix; "leg" finds none and the call fails.
        Assert.Equal(0, Module.SkinMesh_SetupBones(a, (_D3DXFRAME *)root));
        Assert.True((*(D3DXMATRIX ***)(skinned + 40))[0] == armM);
        bone = "leg";
        Assert.Equal(-2147467259, Module.SkinMesh_SetupBones(a, (_D3DXFRAME *)root));
        Module.SkinMesh_DrawFrame(a, (_D3DXFRAME *)root);

        // Method 2 rebuilds only the skinned container's mesh, leaves plain untouched, and records
        // 2 at offset 324.
        Assert.Equal(0, Module.SkinMesh_SetSkinningMethod(a, 2));
        Assert.True(*(void **)(skinned + 8) != null && *(void **)(plain + 8) == plainMesh);
        Assert.Equal(2, *(int *)((byte *)a + 324));

        released = 0;
        // Delete releases the skin info once and zeroes the frame root and the method field.
        Module.SkinMesh_Delete(a, 0);
        Assert.Equal((1, 0, 0), (released, *(int *)a, *(int *)((byte *)a + 324)));
    }
}
