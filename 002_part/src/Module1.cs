/*
 * Pointer helpers for contiguous arrays and a node-based tree, all working on raw memory at fixed
 * byte offsets. Arrays of floats, ints, ushorts, eStrType values, TextItem pointers, 8-byte
 * ResItem, 12-byte std.ir, 24-byte std.df, FullResItem and 40-byte ResItem64 are measured, offset
 * and copied, either as bytes with memmove or one element at a time through copy calls. A std.ir
 * holds three pointers at offsets 0, 4 and 8 (first, last, end of storage) over ResItem entries.
 * box reassigns it from a range and uses boz and bpg for storage when capacity is short. Small
 * guard structs record a range being built or a single 32-byte tree node, so partial work can be
 * destroyed or freed until the guard is released.
 */
using FoX.Care2;

internal partial class Module1
{
	/// <summary>
	/// Frees a tree node's 32-byte block; the allocator argument is not read, so only the size has
	/// to match how the node was allocated.
	/// </summary>
	internal unsafe static void biw(std.gm* _Al, std.jn* _Ptr)
	{
		Module1.delete((void*)_Ptr, 32u);
	}

	internal unsafe static void bix(std.jn** _Obj)
	{
	}

	/// <summary>
	/// Copy-constructs other through aiv into the slot that the pointer at offset 4 of r points to,
	/// then moves that pointer on by one 40-byte ResItem64, so repeated calls append in order; room
	/// for the element must already exist.
	/// </summary>
	internal unsafe static void biz(std.jt* r, ResItem64* other)
	{
		Module1.aiv(*(ResItem64**)((byte*)r + 4), other);
		*(ResItem64**)((byte*)r + 4) = (ResItem64*)((byte*)*(ResItem64**)((byte*)r + 4) + 40);
	}

	internal unsafe static int* bja(int* _Ptr)
	{
		return _Ptr;
	}

	/// <summary>
	/// Copies the byte span [_First, _Last) to _Dest with memmove, so overlapping spans are
	/// handled, and returns the pointer just past the last int written; an empty span copies
	/// nothing and returns _Dest.
	/// </summary>
	internal unsafe static int* bjb(int* _First, int* _Last, int* _Dest)
	{
		uint num = (uint)((byte*)_Last - (byte*)_First);
		Module1.memmove((void*)_Dest, (void*)_First, num);
		return (int*)((byte*)_Dest + num);
	}

	internal unsafe static int* bjc(int** _Val)
	{
		return *_Val;
	}

	/// <summary>
	/// Same memmove copy as bjb, for arrays of TextItem pointers.
	/// </summary>
	internal unsafe static TextItem** bje(TextItem** _First, TextItem** _Last, TextItem** _Dest)
	{
		uint num = (uint)((byte*)_Last - (byte*)_First);
		Module1.memmove((void*)_Dest, (void*)_First, num);
		return (TextItem**)((byte*)_Dest + num);
	}

	internal unsafe static TextItem** bjf(TextItem*** _Val)
	{
		return *_Val;
	}

	/// <summary>
	/// Counts elements as the byte distance shifted right by 2, because each float is 4 bytes; for
	/// example, 40 bytes gives 10.
	/// </summary>
	internal unsafe static int bjh(float* _First, float* _Last)
	{
		return (int)(((byte*)_Last - (byte*)_First) >> 2);
	}

	internal unsafe static float* bji(float* _Ptr)
	{
		return _Ptr;
	}

	internal unsafe static float* bjj(float* _First, float* _Last, float* _Dest)
	{
		uint num = (uint)((byte*)_Last - (byte*)_First);
		Module1.memmove((void*)_Dest, (void*)_First, num);
		return (float*)((byte*)_Dest + num);
	}

	internal unsafe static float* bjk(float** _Val)
	{
		return *_Val;
	}

	internal unsafe static float* bjl(float* _Ptr)
	{
		return _Ptr;
	}

	/// <summary>
	/// Steps _Off floats of 4 bytes from _First; a negative _Off moves backwards.
	/// </summary>
	internal unsafe static float* bjm(float* _First, int _Off)
	{
		return (float*)((byte*)_First + _Off * 4);
	}

	internal unsafe static float* bjn(float* _First, float* _Last, float* _Dest)
	{
		uint num = (uint)((byte*)_Last - (byte*)_First);
		Module1.memmove((void*)_Dest, (void*)_First, num);
		return (float*)((byte*)_Dest + num);
	}

	/// <summary>
	/// Forwards to bml with r reinterpreted as the allocator type bml expects; bml does not read
	/// it.
	/// </summary>
	internal unsafe static float* bjo(std.dv* r, float* _First, float* _Last, float* _Dest)
	{
		return Module1.bml(_First, _Last, _Dest, (std.hl*)r);
	}

	internal unsafe static int bjp(eStrType* _First, eStrType* _Last)
	{
		return (int)(((byte*)_Last - (byte*)_First) >> 2);
	}

	internal unsafe static eStrType* bjq(eStrType* _Ptr)
	{
		return _Ptr;
	}

	internal unsafe static eStrType* bjr(eStrType* _First, eStrType* _Last, eStrType* _Dest)
	{
		uint num = (uint)((byte*)_Last - (byte*)_First);
		Module1.memmove((void*)_Dest, (void*)_First, num);
		return (eStrType*)((byte*)_Dest + num);
	}

	internal unsafe static eStrType* bjs(eStrType** _Val)
	{
		return *_Val;
	}

	internal unsafe static eStrType* bjt(eStrType* _Ptr)
	{
		return _Ptr;
	}

	internal unsafe static eStrType* bju(eStrType* _First, int _Off)
	{
		return (eStrType*)((byte*)_First + _Off * 4);
	}

	internal unsafe static eStrType* bjv(eStrType* _First, eStrType* _Last, eStrType* _Dest)
	{
		uint num = (uint)((byte*)_Last - (byte*)_First);
		Module1.memmove((void*)_Dest, (void*)_First, num);
		return (eStrType*)((byte*)_Dest + num);
	}

	internal unsafe static eStrType* bjw(std.dw* r, eStrType* _First, eStrType* _Last, eStrType* _Dest)
	{
		return Module1.bmo(_First, _Last, _Dest, (std.hm*)r);
	}

	/// <summary>
	/// Shifts right by 1 because each ushort is 2 bytes; for example, 6 bytes gives 3.
	/// </summary>
	internal unsafe static int bjx(ushort* _First, ushort* _Last)
	{
		return (int)(((byte*)_Last - (byte*)_First) >> 1);
	}

	internal unsafe static ushort* bjy(ushort* _Ptr)
	{
		return _Ptr;
	}

	internal unsafe static ushort* bjz(ushort* _First, ushort* _Last, ushort* _Dest)
	{
		uint num = (uint)((byte*)_Last - (byte*)_First);
		Module1.memmove((void*)_Dest, (void*)_First, num);
		return (ushort*)((byte*)_Dest + num);
	}

	internal unsafe static ushort* bka(ushort** _Val)
	{
		return *_Val;
	}

	internal unsafe static ushort* bkb(ushort* _Ptr)
	{
		return _Ptr;
	}

	internal unsafe static ushort* bkc(ushort* _First, int _Off)
	{
		return (ushort*)((byte*)_First + _Off * 2);
	}

	internal unsafe static ushort* bkd(ushort* _First, ushort* _Last, ushort* _Dest)
	{
		uint num = (uint)((byte*)_Last - (byte*)_First);
		Module1.memmove((void*)_Dest, (void*)_First, num);
		return (ushort*)((byte*)_Dest + num);
	}

	internal unsafe static ushort* bke(std.dx* r, ushort* _First, ushort* _Last, ushort* _Dest)
	{
		return Module1.bmr(_First, _Last, _Dest, (std.hn*)r);
	}

	/// <summary>
	/// Divides by 12, the size of one std.ir, because the size is not a power of two; for example,
	/// 36 bytes gives 3.
	/// </summary>
	internal unsafe static int bkf(std.ir* _First, std.ir* _Last)
	{
		return (int)(((byte*)_Last - (byte*)_First) / 12);
	}

	internal unsafe static std.ir* bkg(std.ir* _First, int _Off)
	{
		return (std.ir*)((byte*)_First + _Off * 12);
	}

	/// <summary>
	/// Copy-assigns each 12-byte std.ir in turn through blr instead of using memmove, because each
	/// one points to its own ResItem buffer that box must refill; returns the end of the written
	/// range.
	/// </summary>
	internal unsafe static std.ir* bkh(std.ir* _First, std.ir* _Last, std.ir* _Dest)
	{
		while (_First != _Last)
		{
			Module1.blr(_Dest, _First);
			_Dest = (std.ir*)((byte*)_Dest + 12);
			_First = (std.ir*)((byte*)_First + 12);
		}
		return _Dest;
	}

	internal unsafe static std.ir* bki(std.dy* r, std.ir* _First, std.ir* _Last, std.ir* _Dest)
	{
		return Module1.bmu(_First, _Last, _Dest, (std.ho*)r);
	}

	internal unsafe static int bkj(std.df* _First, std.df* _Last)
	{
		return (int)(((byte*)_Last - (byte*)_First) / 24);
	}

	internal unsafe static std.df* bkk(std.df* _First, int _Off)
	{
		return (std.df*)((byte*)_First + _Off * 24);
	}

	/// <summary>
	/// Same element-by-element loop for 24-byte std.df, with aqn doing each assignment.
	/// </summary>
	internal unsafe static std.df* bkl(std.df* _First, std.df* _Last, std.df* _Dest)
	{
		while (_First != _Last)
		{
			Module1.aqn(_Dest, _First);
			_Dest = (std.df*)((byte*)_Dest + 24);
			_First = (std.df*)((byte*)_First + 24);
		}
		return _Dest;
	}

	internal unsafe static std.df* bkm(std.du* r, std.df* _First, std.df* _Last, std.df* _Dest)
	{
		return Module1.bmx(_First, _Last, _Dest, (std.gi*)r);
	}

	internal unsafe static int bkn(FullResItem* _First, FullResItem* _Last)
	{
		return (int)(((byte*)_Last - (byte*)_First) / 12);
	}

	internal unsafe static FullResItem* bko(FullResItem* _First, int _Off)
	{
		return (FullResItem*)((byte*)_First + _Off * 12);
	}

	internal unsafe static ResItem64* bkq(ResItem64* _First, int _Off)
	{
		return (ResItem64*)((byte*)_First + _Off * 40);
	}

	/// <summary>
	/// Same loop for 40-byte ResItem64, with aiw doing each assignment.
	/// </summary>
	internal unsafe static ResItem64* bkr(ResItem64* _First, ResItem64* _Last, ResItem64* _Dest)
	{
		while (_First != _Last)
		{
			Module1.aiw(_Dest, _First);
			_Dest = (ResItem64*)((byte*)_Dest + 40);
			_First = (ResItem64*)((byte*)_First + 40);
		}
		return _Dest;
	}

	internal unsafe static int bks(int* _First, int* _Last)
	{
		return (int)(((byte*)_Last - (byte*)_First) >> 2);
	}

	internal unsafe static int* bkt(int* _Ptr)
	{
		return _Ptr;
	}

	internal unsafe static int* bku(int* _First, int _Off)
	{
		return (int*)((byte*)_First + _Off * 4);
	}

	internal unsafe static int* bkv(int* _First, int* _Last, int* _Dest)
	{
		uint num = (uint)((byte*)_Last - (byte*)_First);
		Module1.memmove((void*)_Dest, (void*)_First, num);
		return (int*)((byte*)_Dest + num);
	}

	internal unsafe static int bkw(TextItem** _First, TextItem** _Last)
	{
		return (int)(((byte*)_Last - (byte*)_First) >> 2);
	}

	internal unsafe static TextItem** bkx(TextItem** _Ptr)
	{
		return _Ptr;
	}

	internal unsafe static TextItem** bky(TextItem** _First, int _Off)
	{
		return (TextItem**)((byte*)_First + _Off * 4);
	}

	internal unsafe static TextItem** bkz(TextItem** _First, TextItem** _Last, TextItem** _Dest)
	{
		uint num = (uint)((byte*)_Last - (byte*)_First);
		Module1.memmove((void*)_Dest, (void*)_First, num);
		return (TextItem**)((byte*)_Dest + num);
	}

	/// <summary>
	/// Copies only the node pointer; no node is copied.
	/// </summary>
	internal unsafe static void bla(std.jn** _Obj, std.jn** _Right)
	{
		*_Obj = *_Right;
	}

	internal unsafe static ResItem64* blc(ResItem64* _Arg)
	{
		return _Arg;
	}

	internal unsafe static void bld(std.jt* r, ResItem64* other)
	{
		Module1.aiv(*(ResItem64**)((byte*)r + 4), other);
		*(ResItem64**)((byte*)r + 4) = (ResItem64*)((byte*)*(ResItem64**)((byte*)r + 4) + 40);
	}

	internal unsafe static TextItem** blg(TextItem** _Arg)
	{
		return _Arg;
	}

	internal unsafe static void blk(float* _First, float* _Last, std.hl* _Al)
	{
	}

	internal unsafe static void bll(eStrType* _First, eStrType* _Last, std.hm* _Al)
	{
	}

	internal unsafe static void blm(ushort* _First, ushort* _Last, std.hn* _Al)
	{
	}

	/// <summary>
	/// Runs boi on every std.ir in [_First, _Last) but does not free the array that holds them; the
	/// allocator argument is unused.
	/// </summary>
	internal unsafe static void bln(std.ir* _First, std.ir* _Last, std.ho* _Al)
	{
		while (_First != _Last)
		{
			Module1.boi(_First);
			_First = (std.ir*)((byte*)_First + 12);
		}
	}

	internal unsafe static std.gl* blo(std.gl* _Val)
	{
		return _Val;
	}

	/// <summary>
	/// Returns the byte size of _Count 32-byte nodes. 134217727 is the largest count whose product
	/// with 32 fits in 32 bits, so brn is called before the multiply can wrap.
	/// </summary>
	internal static uint blp(uint _Count)
	{
		if (_Count > 134217727U)
		{
			Module1.brn();
		}
		return _Count * 32U;
	}

	/// <summary>
	/// (num &gt;&gt; 2) * 4 rounds the byte count down to whole ints before it is added to _Dest.
	/// </summary>
	internal unsafe static int* blq(int* _First, int* _Last, int* _Dest, std.gu* _Al)
	{
		int num = (int)((byte*)_Last - (byte*)_First);
		Module1.memmove((void*)_Dest, (void*)_First, (uint)num);
		return (int*)((byte*)_Dest + (num >> 2) * 4);
	}

	/// <summary>
	/// Assigning a std.ir to itself does nothing. Otherwise the source's first and last pointers
	/// are passed to box as the range to copy.
	/// </summary>
	internal unsafe static std.ir* blr(std.ir* r, std.ir* right)
	{
		if (r != right)
		{
			std.forward_iterator_tag forward_iterator_tag = default(std.forward_iterator_tag);
			Module1.box(r, *(ResItem**)right, *(ResItem**)((byte*)right + 4), forward_iterator_tag);
		}
		return r;
	}

	/// <summary>
	/// Sets the first two 4-byte fields of r to zero.
	/// </summary>
	internal unsafe static std.gl* bls(std.gl* r)
	{
		*(int*)r = 0;
		*(int*)((byte*)r + 4) = 0;
		return r;
	}

	internal unsafe static void blt(std.ir* r, std.ir* right, std.bu _)
	{
		std.forward_iterator_tag forward_iterator_tag = default(std.forward_iterator_tag);
		Module1.box(r, *(ResItem**)right, *(ResItem**)((byte*)right + 4), forward_iterator_tag);
	}

	internal unsafe static std.ka* blu(std.ir* r)
	{
		return (std.ka*)r;
	}

	internal unsafe static std.ka* coi(std.ir* r)
	{
		return (std.ka*)r;
	}

	internal unsafe static std.ka* blv(std.kb* r)
	{
		return (std.ka*)r;
	}

	internal unsafe static std.ka* coj(std.kb* r)
	{
		return (std.ka*)r;
	}

	internal unsafe static MaestroSearchResult* blw(MaestroSearchResult* _Arg)
	{
		return _Arg;
	}

	/// <summary>
	/// Copies *_2 into *_Ptr through aph, treating both as std.dq; the first argument is unused.
	/// </summary>
	internal unsafe static void blx(std.gj* _0, MaestroSearchResult* _Ptr, MaestroSearchResult* _2)
	{
		Module1.aph((std.dq*)_Ptr, (std.dq*)_2);
	}

	/// <summary>
	/// Passes the pointer stored at offset 0 of r, together with _Val, to bpi; the copy tag and the
	/// trailing argument are not used.
	/// </summary>
	internal unsafe static std.jn* bly(std.cs* r, std.kc* _Val, std.cs._Copy_tag _Copy_tag, std.bu _)
	{
		return Module1.bpi((std.gm*)r, *(std.jn**)r, _Val);
	}

	/// <summary>
	/// Frees a subtree. It loops until it reaches a node whose byte at offset 13 is nonzero. For
	/// each node it recurses into the link at offset 8, moves along the link at offset 0, and then
	/// deletes the 32-byte node it just left. Recursion therefore follows only one link, and the
	/// loop follows the other.
	/// </summary>
	internal unsafe static void blz(std.gl* r, std.gm* _Al, std.jn* _Rootnode)
	{
		while (*((sbyte*)_Rootnode + 13) == 0)
		{
			Module1.blz(r, _Al, *(std.jn**)((byte*)_Rootnode + 8));
			std.jn* ptr = _Rootnode;
			_Rootnode = *(std.jn**)_Rootnode;
			Module1.delete((void*)ptr, 32u);
		}
	}

	internal unsafe static std.kc* bma(std.kc* _Val)
	{
		return _Val;
	}

	internal unsafe static void bmb(std.gm* _0, std.kc* _Ptr)
	{
	}

	internal unsafe static FullResItem* bmc(FullResItem* _Arg)
	{
		return _Arg;
	}

	internal unsafe static ResItem64* bme(ResItem64* _Arg)
	{
		return _Arg;
	}

	internal unsafe static void bmf(std.gq* _0, ResItem64* _Ptr, ResItem64* _2)
	{
		Module1.aiv(_Ptr, _2);
	}

	internal unsafe static int* bmg(int* _Arg)
	{
		return _Arg;
	}

	internal unsafe static void bmh(std.gu* _0, int* _Ptr, int* _2)
	{
		*_Ptr = *_2;
	}

	internal unsafe static TextItem** bmi(TextItem** _Arg)
	{
		return _Arg;
	}

	internal unsafe static void bmj(std.gw* _0, TextItem** _Ptr, TextItem** _2)
	{
		*_Ptr = *_2;
	}

	/// <summary>
	/// Moves the stored float pointer in place by _Off elements (_Off &lt;&lt; 2 bytes).
	/// </summary>
	internal unsafe static void bmk(float** _Where, int _Off)
	{
		*_Where = (float*)((byte*)*_Where + (_Off << 2));
	}

	internal unsafe static float* bml(float* _First, float* _Last, float* _Dest, std.hl* _Al)
	{
		int num = (int)((byte*)_Last - (byte*)_First);
		Module1.memmove((void*)_Dest, (void*)_First, (uint)num);
		return (float*)((byte*)_Dest + (num >> 2) * 4);
	}

	internal unsafe static float* bmm(float** _It)
	{
		return *_It;
	}

	internal unsafe static void bmn(eStrType** _Where, int _Off)
	{
		*_Where = (eStrType*)((byte*)*_Where + (_Off << 2));
	}

	internal unsafe static eStrType* bmo(eStrType* _First, eStrType* _Last, eStrType* _Dest, std.hm* _Al)
	{
		int num = (int)((byte*)_Last - (byte*)_First);
		Module1.memmove((void*)_Dest, (void*)_First, (uint)num);
		return (eStrType*)((byte*)_Dest + (num >> 2) * 4);
	}

	internal unsafe static eStrType* bmp(eStrType** _It)
	{
		return *_It;
	}

	internal unsafe static void bmq(ushort** _Where, int _Off)
	{
		*_Where = (ushort*)((byte*)*_Where + (_Off << 1));
	}

	internal unsafe static ushort* bmr(ushort* _First, ushort* _Last, ushort* _Dest, std.hn* _Al)
	{
		int num = (int)((byte*)_Last - (byte*)_First);
		Module1.memmove((void*)_Dest, (void*)_First, (uint)num);
		return (ushort*)((byte*)_Dest + (num >> 1) * 2);
	}

	internal unsafe static ushort* bms(ushort** _It)
	{
		return *_It;
	}

	/// <summary>
	/// The stride of 12 bytes is not a power of two, so _Off is multiplied rather than shifted.
	/// </summary>
	internal unsafe static void bmt(std.ir** _Where, int _Off)
	{
		*_Where = (std.ir*)((byte*)*_Where + _Off * 12);
	}

	internal unsafe static std.ir* bmv(std.ir** _It)
	{
		return *_It;
	}

	internal unsafe static void bmw(std.df** _Where, int _Off)
	{
		*_Where = (std.df*)((byte*)*_Where + _Off * 24);
	}

	internal unsafe static void bmy(FullResItem** _Where, int _Off)
	{
		*_Where = (FullResItem*)((byte*)*_Where + _Off * 12);
	}

	internal unsafe static void bmz(ResItem64** _Where, int _Off)
	{
		*_Where = (ResItem64*)((byte*)*_Where + _Off * 40);
	}

	internal unsafe static void bna(int** _Where, int _Off)
	{
		*_Where = (int*)((byte*)*_Where + (_Off << 2));
	}

	internal unsafe static void bnb(TextItem*** _Where, int _Off)
	{
		*_Where = (TextItem**)((byte*)*_Where + (_Off << 2));
	}

	internal unsafe static std.jn** bnc(std.jn** _Val)
	{
		return _Val;
	}

	internal unsafe static void* bnd(std.jn** _It)
	{
		return (void*)_It;
	}

	internal unsafe static std.jn** bne(std.jn** _Arg)
	{
		return _Arg;
	}

	internal unsafe static ResItem64* bnf(ResItem64* _Arg)
	{
		return _Arg;
	}

	internal unsafe static void bng(std.gq* _0, ResItem64* _Ptr, ResItem64* _2)
	{
		Module1.aiv(_Ptr, _2);
	}

	internal unsafe static TextItem** bni(TextItem** _Arg)
	{
		return _Arg;
	}

	internal unsafe static void bnj(std.gw* _0, TextItem** _Ptr, TextItem** _2)
	{
		*_Ptr = *_2;
	}

	internal unsafe static std.ir* bnl(std.ir* _Ptr)
	{
		return _Ptr;
	}

	internal unsafe static void bnm(std.ho* _0, std.ir* _Ptr)
	{
		Module1.boi(_Ptr);
	}

	internal unsafe static int* bnn(int* _Arg)
	{
		return _Arg;
	}

	internal unsafe static std.ir* bnp(std.ir* _Val)
	{
		return _Val;
	}

	internal unsafe static void bnq(std.ka* left, std.ka* right)
	{
	}

	internal unsafe static void bnr(std.ir* r, ResItem* first, ResItem* last)
	{
		std.forward_iterator_tag forward_iterator_tag = default(std.forward_iterator_tag);
		Module1.box(r, first, last, forward_iterator_tag);
	}

	internal unsafe static ResItem* bns(ResItem** _It)
	{
		return *_It;
	}

	/// <summary>
	/// Destroys r with boi and, when bit 0 of A_0 is set, also frees its 12-byte block. r is
	/// returned in both cases, so after a freeing call the returned pointer must not be used.
	/// </summary>
	internal unsafe static void* bnt(std.ir* r, uint A_0)
	{
		Module1.boi(r);
		if ((A_0 & 1U) != 0U)
		{
			Module1.delete((void*)r, 12u);
		}
		return (void*)r;
	}

	/// <summary>
	/// Moves first up to last and returns it. The guarded range becomes empty, so a later bnv
	/// destroys nothing and the guard gives up the elements it built.
	/// </summary>
	internal unsafe static std.ir* bnu(std.kd* r)
	{
		std.ir* result = *(std.ir**)((byte*)r + 4);
		*(std.ir**)r = result;
		return result;
	}

	/// <summary>
	/// Destroys every std.ir from first (offset 0) up to last (offset 4). If bnu has already run,
	/// the two are equal and the loop does nothing.
	/// </summary>
	internal unsafe static void bnv(std.kd* r)
	{
		std.ir* ptr2 = *(std.ir**)((byte*)r + 4);
		std.ir* ptr = *(std.ir**)r;
		while (ptr != ptr2)
		{
			Module1.boi(ptr);
			ptr = (std.ir*)((byte*)ptr + 12);
		}
	}

	/// <summary>
	/// Starts an empty guarded range at _Dest, with first and last both pointing there and the
	/// allocator kept at offset 8; bos then extends last one element at a time.
	/// </summary>
	internal unsafe static std.kd* bnw(std.kd* r, std.ir* _Dest, std.ho* _Al_)
	{
		*(std.ir**)r = _Dest;
		*(std.ir**)((byte*)r + 4) = _Dest;
		*(std.ho**)((byte*)r + 8) = _Al_;
		return r;
	}

	internal unsafe static ushort* bnx(std.ke* r)
	{
		ushort* result = *(ushort**)((byte*)r + 4);
		*(ushort**)r = result;
		return result;
	}

	/// <summary>
	/// Has nothing to destroy: ushort elements need no cleanup, so this guard's release and
	/// rollback only move pointers.
	/// </summary>
	internal unsafe static void bny(std.ke* r)
	{
	}

	internal unsafe static std.ke* bnz(std.ke* r, ushort* _Dest, std.hn* _Al_)
	{
		*(ushort**)r = _Dest;
		*(ushort**)((byte*)r + 4) = _Dest;
		*(std.hn**)((byte*)r + 8) = _Al_;
		return r;
	}

	internal unsafe static eStrType* boa(std.kf* r)
	{
		eStrType* result = *(eStrType**)((byte*)r + 4);
		*(eStrType**)r = result;
		return result;
	}

	internal unsafe static void bob(std.kf* r)
	{
	}

	internal unsafe static std.kf* boc(std.kf* r, eStrType* _Dest, std.hm* _Al_)
	{
		*(eStrType**)r = _Dest;
		*(eStrType**)((byte*)r + 4) = _Dest;
		*(std.hm**)((byte*)r + 8) = _Al_;
		return r;
	}

	internal unsafe static float* bod(std.kg* r)
	{
		float* result = *(float**)((byte*)r + 4);
		*(float**)r = result;
		return result;
	}

	internal unsafe static void boe(std.kg* r)
	{
	}

	internal unsafe static std.kg* bof(std.kg* r, float* _Dest, std.hl* _Al_)
	{
		*(float**)r = _Dest;
		*(float**)((byte*)r + 4) = _Dest;
		*(std.hl**)((byte*)r + 8) = _Al_;
		return r;
	}

	internal unsafe static void bog(std.ir* r)
	{
		Module1.boi(r);
	}

	internal unsafe static void boh(std.gl* r, std.jn* _Ptr)
	{
	}

	internal unsafe static void boj(std.ir* r, ResItem* _First, ResItem* _Last)
	{
	}

	internal unsafe static void* bol(MaestroSearchResult* _It)
	{
		return (void*)_It;
	}

	internal unsafe static std.jn* bom(std.cs* r, std.kc* _Val)
	{
		return Module1.bpi((std.gm*)r, *(std.jn**)r, _Val);
	}

	internal unsafe static void* bon(FullResItem* _It)
	{
		return (void*)_It;
	}

	internal unsafe static void* boo(int* _It)
	{
		return (void*)_It;
	}

	/// <summary>
	/// Builds a copy of _Val at last through bqf, then moves last on by 12 bytes so the guard now
	/// covers the new element.
	/// </summary>
	internal unsafe static void bos(std.kd* r, std.ir* _Val)
	{
		Module1.bqf(*(std.ir**)((byte*)r + 4), _Val);
		*(std.ir**)((byte*)r + 4) = (std.ir*)((byte*)*(std.ir**)((byte*)r + 4) + 12);
	}

	internal unsafe static int* bou(int* _Arg)
	{
		return _Arg;
	}

	internal unsafe static void bov(std.gu* _0, int* _Ptr, int* _2)
	{
		*_Ptr = *_2;
	}

	internal unsafe static void bow(ResItem** _First, ResItem** _Last)
	{
	}

	/// <summary>
	/// Replaces r's contents with the ResItem range [_First, _Last). Counts are in 8-byte elements:
	/// num is the new size and num2 the current size.
	/// </summary>
	internal unsafe static void box(std.ir* r, ResItem* _First, ResItem* _Last, std.forward_iterator_tag _)
	{
		uint num = (uint)(((byte*)_Last - (byte*)_First) >> 3);
		ResItem* ptr = *(ResItem**)r;
		uint num2 = (uint)(((byte*)*(ResItem**)((byte*)r + 4) - (byte*)ptr) >> 3);
		if (num > num2)
		{
			// When the new size exceeds capacity, boz provides storage for num elements. num2 is
			// reset to 0, so the assignment loop copies nothing and bqq builds every element from
			// r's last pointer.
			if (num > (uint)(((byte*)*(ResItem**)((byte*)r + 8) - (byte*)ptr) >> 3))
			{
				Module1.boz(r, num);
				num2 = 0U;
			}
			// The first num2 source elements overwrite existing slots. Only the int at offset 0
			// and the byte at offset 4 are copied; the rest of each 8-byte slot is left unchanged.
			// For example, 5 new over 3 existing assigns 3 here and builds 2 through bqq.
			ResItem* ptr3 = (ResItem*)((byte*)_First + num2 * 8U);
			ResItem* ptr4 = *(ResItem**)r;
			ResItem* ptr5 = _First;
			while (ptr5 != ptr3)
			{
				*(int*)ptr4 = *(int*)ptr5;
				*((byte*)ptr4 + 4) = *((byte*)ptr5 + 4);
				ptr4 = (ResItem*)((byte*)ptr4 + 8);
				ptr5 = (ResItem*)((byte*)ptr5 + 8);
			}
			// The remaining source elements are built past the old last pointer by bqq, and its
			// return value becomes the new last.
			ResItem* first = *(ResItem**)((byte*)r + 4);
			*(ResItem**)((byte*)r + 4) = Module1.bqq(ptr3, _Last, first, (std.ka*)r);
		}
		else
		{
			// The new size fits within the current size: the first num slots are overwritten and
			// last moves to first + num * 8. The old trailing slots are dropped without any
			// per-element cleanup.
			ResItem* ptr6 = (ResItem*)((byte*)ptr + num * 8U);
			ResItem* ptr7 = ptr;
			ResItem* ptr8 = _First;
			while (ptr8 != _Last)
			{
				*(int*)ptr7 = *(int*)ptr8;
				*((byte*)ptr7 + 4) = *((byte*)ptr8 + 4);
				ptr7 = (ResItem*)((byte*)ptr7 + 8);
				ptr8 = (ResItem*)((byte*)ptr8 + 8);
			}
			*(ResItem**)((byte*)r + 4) = ptr6;
		}
	}

	internal unsafe static void boy(ResItem* _First, ResItem* _Last, std.ka* _Al)
	{
	}

	/// <summary>
	/// Points first and last at new storage for _Newcapacity elements and end at first +
	/// _Newcapacity * 8, leaving the array empty. The old pointers are overwritten without being
	/// read.
	/// </summary>
	internal unsafe static void bpb(std.ir* r, uint _Newcapacity)
	{
		ResItem* ptr = Module1.bpg((std.ka*)r, _Newcapacity);
		*(ResItem**)r = ptr;
		*(ResItem**)((byte*)r + 4) = ptr;
		*(ResItem**)((byte*)r + 8) = (ResItem*)((byte*)ptr + _Newcapacity * 8U);
	}

	/// <summary>
	/// Computes the next capacity as the current capacity plus half of it; for example, 10 becomes
	/// 15, and if that is still below _Newsize, _Newsize is used instead. If adding the half would
	/// go past 536870911, the largest count whose byte size fits in 32 bits, that limit is
	/// returned.
	/// </summary>
	internal unsafe static uint bpc(std.ir* r, uint _Newsize)
	{
		uint num = (uint)(((byte*)*(ResItem**)((byte*)r + 8) - (byte*)*(ResItem**)r) >> 3);
		uint num2 = num >> 1;
		if (num > 536870911U - num2)
		{
			return 536870911U;
		}
		uint result;
		uint num3;
		if ((result = num2 + num) >= _Newsize)
		{
			num3 = result;
		}
		else
		{
			num3 = _Newsize;
		}
		return num3;
	}

	internal unsafe static uint bpd(std.ir* r)
	{
		return 536870911U;
	}

	/// <summary>
	/// Returns the capacity in elements: end of storage minus first, in 8-byte steps.
	/// </summary>
	internal unsafe static uint bpe(std.ir* r)
	{
		return (uint)(((byte*)*(ResItem**)((byte*)r + 8) - (byte*)*(ResItem**)r) >> 3);
	}

	internal unsafe static uint bpf(std.ka* A_0)
	{
		return 536870911U;
	}

	/// <summary>
	/// Allocates _Count 8-byte ResItem slots. Requests of 4096 bytes or more go through ber and
	/// smaller nonzero ones through new, while a zero count gives null without allocating. Counts
	/// above 536870911 reach brn before the multiply could overflow.
	/// </summary>
	internal unsafe static ResItem* bpg(std.ka* r, uint _Count)
	{
		if (_Count > 536870911U)
		{
			Module1.brn();
		}
		uint num = _Count * 8U;
		void* ptr;
		if (num >= 4096U)
		{
			ptr = Module1.ber(num);
		}
		else if (num != 0U)
		{
			ptr = Module1.@new(num);
		}
		else
		{
			ptr = null;
		}
		return (ResItem*)ptr;
	}

	internal unsafe static std.kc* bph(std.kc* _Arg)
	{
		return _Arg;
	}

	internal unsafe static float* bpj(float* _Arg)
	{
		return _Arg;
	}

	internal unsafe static void bpk(std.hl* _0, float* _Ptr, float* _2)
	{
		*_Ptr = *_2;
	}

	internal unsafe static eStrType* bpl(eStrType* _Arg)
	{
		return _Arg;
	}

	/// <summary>
	/// Copies the 4-byte eStrType value as an int.
	/// </summary>
	internal unsafe static void bpm(std.hm* _0, eStrType* _Ptr, eStrType* _2)
	{
		*(int*)_Ptr = *(int*)_2;
	}

	internal unsafe static ushort* bpn(ushort* _Arg)
	{
		return _Arg;
	}

	internal unsafe static void bpo(std.hn* _0, ushort* _Ptr, ushort* _2)
	{
		*_Ptr = *_2;
	}

	internal unsafe static std.ir* bpp(std.ir* _Arg)
	{
		return _Arg;
	}

	internal unsafe static void bpq(std.ho* _0, std.ir* _Ptr, std.ir* _2)
	{
		Module1.bqf(_Ptr, _2);
	}

	internal unsafe static std.df* bpr(std.df* _Arg)
	{
		return _Arg;
	}

	/// <summary>
	/// Shifts right by 3 because each ResItem occupies 8 bytes.
	/// </summary>
	internal unsafe static int bpt(ResItem* _First, ResItem* _Last)
	{
		return (int)(((byte*)_Last - (byte*)_First) >> 3);
	}

	internal unsafe static ResItem* bpu(ResItem* _First, int _Off)
	{
		return (ResItem*)((byte*)_First + _Off * 8);
	}

	/// <summary>
	/// Copies 5 bytes per ResItem (the int at offset 0 and the byte at offset 4) and moves in
	/// 8-byte steps, so the padding in each destination slot is not written.
	/// </summary>
	internal unsafe static ResItem* bpv(ResItem* _First, ResItem* _Last, ResItem* _Dest)
	{
		while (_First != _Last)
		{
			*(int*)_Dest = *(int*)_First;
			*((byte*)_Dest + 4) = *((byte*)_First + 4);
			_Dest = (ResItem*)((byte*)_Dest + 8);
			_First = (ResItem*)((byte*)_First + 8);
		}
		return _Dest;
	}

	internal unsafe static ResItem* bpw(std.ir* r, ResItem* _First, ResItem* _Last, ResItem* _Dest)
	{
		return Module1.bqq(_First, _Last, _Dest, (std.ka*)r);
	}

	internal unsafe static ResItem* bpx(ResItem* _Ptr)
	{
		return _Ptr;
	}

	internal unsafe static void bpy(std.ka* _0, ResItem* _Ptr)
	{
	}

	/// <summary>
	/// Byte size of _Count ResItem slots, with the same overflow limit as bpg.
	/// </summary>
	internal static uint bpz(uint _Count)
	{
		if (_Count > 536870911U)
		{
			Module1.brn();
		}
		return _Count << 3;
	}

	/// <summary>
	/// Frees the 8-byte block only when bit 0 of A_0 is set; nothing is destroyed first.
	/// </summary>
	internal unsafe static void* bqa(ResItem* r, uint A_0)
	{
		if ((A_0 & 1U) != 0U)
		{
			Module1.delete((void*)r, 8u);
		}
		return (void*)r;
	}

	/// <summary>
	/// Frees the 32-byte node still held at offset 4. After bqd has taken the node the slot is null
	/// and nothing is freed.
	/// </summary>
	internal unsafe static void bqb(std.ki* r)
	{
		std.jn* ptr = *(std.jn**)((byte*)r + 4);
		if (ptr != null)
		{
			Module1.delete((void*)ptr, 32u);
		}
	}

	/// <summary>
	/// The slot is cleared before bgn runs, so the holder never refers to a stale node while the
	/// new one is obtained. One node is then requested and stored.
	/// </summary>
	internal unsafe static void bqc(std.ki* r)
	{
		*(std.jn**)((byte*)r + 4) = null;
		*(std.jn**)((byte*)r + 4) = Module1.bgn(*(std.gm**)r, 1u);
	}

	/// <summary>
	/// Hands the held node to the caller and clears the slot, so bqb will not free it.
	/// </summary>
	internal unsafe static std.jn* bqd(std.ki* r)
	{
		std.jn* result = *(std.jn**)((byte*)r + 4);
		*(std.jn**)((byte*)r + 4) = null;
		return result;
	}

	/// <summary>
	/// Records the allocator at offset 0 and starts with no node held.
	/// </summary>
	internal unsafe static std.ki* bqe(std.ki* r, std.gm* _Al_)
	{
		*(std.gm**)r = _Al_;
		*(std.jn**)((byte*)r + 4) = null;
		return r;
	}

	/// <summary>
	/// Destroys the std.ir pointed to at offset 0 with boi when it is not null; its memory is not
	/// freed here.
	/// </summary>
	internal unsafe static void bqg(std.kj* r)
	{
		std.ir* ptr = *(std.ir**)r;
		if (ptr != null)
		{
			Module1.boi(ptr);
		}
	}

	internal unsafe static std.ka* bqh(std.ka* result, std.ka* _Al)
	{
		return result;
	}

	internal unsafe static void bqk(std.jn** _Obj, std.jn** _Right)
	{
		*_Obj = *_Right;
	}

	/// <summary>
	/// Converts the element pointer to void* for the byte-level helpers; the address is unchanged.
	/// </summary>
	internal unsafe static void* bql(float* _It)
	{
		return (void*)_It;
	}

	internal unsafe static void* bqm(eStrType* _It)
	{
		return (void*)_It;
	}

	internal unsafe static void* bqn(ushort* _It)
	{
		return (void*)_It;
	}

	internal unsafe static void* bqo(std.ir* _It)
	{
		return (void*)_It;
	}
}
