using System;
using System.Runtime.InteropServices;
using FoX.Care2;

internal partial class Module1
{
	internal unsafe static void* @new(uint _Size)
	{
		return (void*)Marshal.AllocHGlobal(new IntPtr((void*)_Size));
	}

	internal unsafe static void delete(void* _Ptr, uint _Size)
	{
		Marshal.FreeHGlobal((IntPtr)_Ptr);
	}

	[DllImport("msvcrt.dll", CallingConvention = CallingConvention.Cdecl)]
	internal unsafe static extern void* memmove(void* _Dst, void* _Src, uint _Size);

	/// <summary>
	/// Allocates a big block aligned to 32 bytes. The raw block's address is kept in the 4 bytes just
	/// before the aligned one, and the raw block is 35 bytes longer, so boi can find and free it.
	/// </summary>
	internal unsafe static void* ber(uint _Bytes)
	{
		uint num = _Bytes + 35U;
		if (num <= _Bytes)
		{
			throw new OutOfMemoryException();
		}
		void* ptr = Module1.@new(num);
		void* ptr2 = (void*)((uint)((byte*)ptr + 35) & 4294967264U);
		*(void**)((byte*)ptr2 - 4) = ptr;
		return ptr2;
	}

	internal static void brn()
	{
		throw new InvalidOperationException("vector too long");
	}

	/// <summary>
	/// Frees the buffer by the path bpg allocated it: from 4096 bytes of capacity on, the raw block
	/// kept before it. First, last and end are nulled.
	/// </summary>
	internal unsafe static void boi(std.ir* r)
	{
		ResItem* ptr = *(ResItem**)r;
		if (ptr != null)
		{
			uint num = (uint)((byte*)*(ResItem**)((byte*)r + 8) - (byte*)ptr);
			void* ptr2 = (void*)ptr;
			if (num >= 4096U)
			{
				ptr2 = *(void**)((byte*)ptr - 4);
				num += 35U;
			}
			Module1.delete(ptr2, num);
			*(int*)r = 0;
			*(int*)((byte*)r + 4) = 0;
			*(int*)((byte*)r + 8) = 0;
		}
	}

	internal unsafe static ResItem* bqq(ResItem* _First, ResItem* _Last, ResItem* _Dest, std.ka* _Al)
	{
		return Module1.bpv(_First, _Last, _Dest);
	}

	/// <summary>
	/// Constructs r as a copy of right, in a buffer of exactly right's size.
	/// </summary>
	internal unsafe static std.ir* bqf(std.ir* r, std.ir* right)
	{
		*(int*)r = 0;
		*(int*)((byte*)r + 4) = 0;
		*(int*)((byte*)r + 8) = 0;
		uint num = (uint)(((byte*)*(ResItem**)((byte*)right + 4) - (byte*)*(ResItem**)right) >> 3);
		if (num != 0U)
		{
			Module1.bpb(r, num);
			*(ResItem**)((byte*)r + 4) = Module1.bqq(*(ResItem**)right, *(ResItem**)((byte*)right + 4), *(ResItem**)r, (std.ka*)r);
		}
		return r;
	}

	/// <summary>
	/// Gives ir an empty buffer with room for at least _Newsize items. The old items are not kept.
	/// </summary>
	internal unsafe static void boz(std.ir* r, uint _Newsize)
	{
		if (_Newsize > Module1.bpd(r))
		{
			Module1.brn();
		}
		uint num = Module1.bpc(r, _Newsize);
		Module1.boi(r);
		Module1.bpb(r, num);
	}

	/// <summary>
	/// Copy-constructs the vectors in [_First, _Last) at _Dest through the range guard, which
	/// destroys the copies already built when one fails.
	/// </summary>
	internal unsafe static std.ir* bmu(std.ir* _First, std.ir* _Last, std.ir* _Dest, std.ho* _Al)
	{
		std.kd kd;
		Module1.bnw(&kd, _Dest, _Al);
		try
		{
			while (_First != _Last)
			{
				Module1.bos(&kd, _First);
				_First = (std.ir*)((byte*)_First + 12);
			}
			return Module1.bnu(&kd);
		}
		finally
		{
			Module1.bnv(&kd);
		}
	}

	internal unsafe static std.df* bmx(std.df* _First, std.df* _Last, std.df* _Dest, std.gi* _Al)
	{
		while (_First != _Last)
		{
			*_Dest = *_First;
			_Dest = (std.df*)((byte*)_Dest + 24);
			_First = (std.df*)((byte*)_First + 24);
		}
		return _Dest;
	}

	internal unsafe static std.df* aqn(std.df* r, std.df* right)
	{
		*r = *right;
		return r;
	}

	internal unsafe static std.dq* aph(std.dq* r, std.dq* right)
	{
		*r = *right;
		return r;
	}

	internal unsafe static ResItem64* aiv(ResItem64* r, ResItem64* other)
	{
		*r = *other;
		return r;
	}

	internal unsafe static ResItem64* aiw(ResItem64* r, ResItem64* other)
	{
		*r = *other;
		return r;
	}

	internal unsafe static std.jn* bgn(std.gm* _Al, uint _Count)
	{
		return (std.jn*)Module1.@new(Module1.blp(_Count));
	}

	/// <summary>
	/// Buys a node holding a copy of _Val, its left, parent and right links at _Myhead, red (colour
	/// 0) and not the nil node. The holder frees the node if building it fails.
	/// </summary>
	internal unsafe static std.jn* bpi(std.gm* _Al, std.jn* _Myhead, std.kc* _Val)
	{
		std.ki ki;
		Module1.bqe(&ki, _Al);
		try
		{
			Module1.bqc(&ki);
			std.jn* ptr = *(std.jn**)((byte*)(&ki) + 4);
			*(std.kc*)((byte*)ptr + 16) = *_Val;
			Module1.bla((std.jn**)ptr, &_Myhead);
			Module1.bla((std.jn**)((byte*)ptr + 4), &_Myhead);
			Module1.bla((std.jn**)((byte*)ptr + 8), &_Myhead);
			*((byte*)ptr + 12) = 0;
			*((byte*)ptr + 13) = 0;
			return Module1.bqd(&ki);
		}
		finally
		{
			Module1.bqb(&ki);
		}
	}
}
