/*
 * Declares value types that fix only byte sizes, so that sizeof and pointer arithmetic on them
 * match the native layouts the Module1 routines use. None has fields. Their contents are reached
 * only by casting pointers and reading at byte offsets, as the tests do. The sizes hold for a
 * 32-bit process, where a pointer takes 4 bytes.
 */
using System.Runtime.InteropServices;

// The native types of the module, declared as the decompiler declares them: empty structs of the
// size that the offsets in Module1 use. Nothing reveals the layout of TextItem,
// MaestroSearchResult or dq.

namespace FoX.Care2
{
	/// <summary>
	/// With 12 bytes per element, the 48-byte span in the range tests counts 4 elements.
	/// </summary>
	[StructLayout(LayoutKind.Sequential, Size = 12)]
	internal struct FullResItem
	{
	}

	[StructLayout(LayoutKind.Sequential, Size = 1)]
	internal struct MaestroSearchResult
	{
	}

	/// <summary>
	/// The tests check that a copied element keeps both the int at offset 0 and the byte at offset
	/// 4.
	/// </summary>
	[StructLayout(LayoutKind.Sequential, Size = 8)]
	internal struct ResItem
	{
	}

	/// <summary>
	/// At 40 bytes each, a 160-byte block holds exactly 4.
	/// </summary>
	[StructLayout(LayoutKind.Sequential, Size = 40)]
	internal struct ResItem64
	{
	}

	[StructLayout(LayoutKind.Sequential, Size = 1)]
	internal struct TextItem
	{
	}

	/// <summary>
	/// Has no named values. As an enum its underlying type is int, so each element takes 4 bytes.
	/// </summary>
	internal enum eStrType
	{
	}
}

namespace std
{
	[StructLayout(LayoutKind.Sequential, Size = 1)]
	internal struct bu
	{
	}

	[StructLayout(LayoutKind.Sequential, Size = 8)]
	internal struct cs
	{
		[StructLayout(LayoutKind.Sequential, Size = 1)]
		internal struct _Copy_tag
		{
		}
	}

	/// <summary>
	/// At 24 bytes each, a 96-byte block holds 4 and a 48-byte span counts 2.
	/// </summary>
	[StructLayout(LayoutKind.Sequential, Size = 24)]
	internal struct df
	{
	}

	[StructLayout(LayoutKind.Sequential, Size = 1)]
	internal struct dq
	{
	}

	[StructLayout(LayoutKind.Sequential, Size = 12)]
	internal struct du
	{
	}

	[StructLayout(LayoutKind.Sequential, Size = 12)]
	internal struct dv
	{
	}

	[StructLayout(LayoutKind.Sequential, Size = 12)]
	internal struct dw
	{
	}

	[StructLayout(LayoutKind.Sequential, Size = 12)]
	internal struct dx
	{
	}

	[StructLayout(LayoutKind.Sequential, Size = 12)]
	internal struct dy
	{
	}

	[StructLayout(LayoutKind.Sequential, Size = 1)]
	internal struct forward_iterator_tag
	{
	}

	[StructLayout(LayoutKind.Sequential, Size = 1)]
	internal struct gi
	{
	}

	[StructLayout(LayoutKind.Sequential, Size = 1)]
	internal struct gj
	{
	}

	[StructLayout(LayoutKind.Sequential, Size = 8)]
	internal struct gl
	{
	}

	[StructLayout(LayoutKind.Sequential, Size = 1)]
	internal struct gm
	{
	}

	[StructLayout(LayoutKind.Sequential, Size = 1)]
	internal struct gq
	{
	}

	[StructLayout(LayoutKind.Sequential, Size = 1)]
	internal struct gu
	{
	}

	[StructLayout(LayoutKind.Sequential, Size = 1)]
	internal struct gw
	{
	}

	[StructLayout(LayoutKind.Sequential, Size = 1)]
	internal struct hl
	{
	}

	[StructLayout(LayoutKind.Sequential, Size = 1)]
	internal struct hm
	{
	}

	[StructLayout(LayoutKind.Sequential, Size = 1)]
	internal struct hn
	{
	}

	[StructLayout(LayoutKind.Sequential, Size = 1)]
	internal struct ho
	{
	}

	/// <summary>
	/// The tests read this as three 32-bit words at offsets 0, 4 and 8, and treat all three being
	/// zero as empty.
	/// </summary>
	[StructLayout(LayoutKind.Sequential, Size = 12)]
	internal struct ir
	{
	}

	/// <summary>
	/// The tests read pointer words at offsets 0, 4 and 8, single bytes at 12 and 13, and a kc
	/// value from offset 16, which ends exactly at 32.
	/// </summary>
	[StructLayout(LayoutKind.Sequential, Size = 32)]
	internal struct jn
	{
	}

	[StructLayout(LayoutKind.Sequential, Size = 12)]
	internal struct jt
	{
	}

	[StructLayout(LayoutKind.Sequential, Size = 1)]
	internal struct ka
	{
	}

	[StructLayout(LayoutKind.Sequential, Size = 12)]
	internal struct kb
	{
	}

	[StructLayout(LayoutKind.Sequential, Size = 16)]
	internal struct kc
	{
	}

	[StructLayout(LayoutKind.Sequential, Size = 12)]
	internal struct kd
	{
	}

	[StructLayout(LayoutKind.Sequential, Size = 12)]
	internal struct ke
	{
	}

	[StructLayout(LayoutKind.Sequential, Size = 12)]
	internal struct kf
	{
	}

	[StructLayout(LayoutKind.Sequential, Size = 12)]
	internal struct kg
	{
	}

	/// <summary>
	/// The tests read a jn pointer from offset 4.
	/// </summary>
	[StructLayout(LayoutKind.Sequential, Size = 8)]
	internal struct ki
	{
	}

	/// <summary>
	/// Room for the one pointer the tests store in it.
	/// </summary>
	[StructLayout(LayoutKind.Sequential, Size = 4)]
	internal struct kj
	{
	}
}
