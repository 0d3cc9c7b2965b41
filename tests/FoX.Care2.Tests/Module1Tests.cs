/*
 * Calls the Module1 routines directly on raw memory, building the native layouts by hand with
 * pointer casts and byte offsets. Items and Ids convert between int arrays and 8-byte ResItem
 * buffers. Empty checks the all-zero state of an ir, and Bytes snapshots memory so copies can be
 * compared byte for byte. Every offset assumes 4-byte pointers, which the first test asserts.
 */
using System;
using System.Linq;
using FoX.Care2;
using Xunit;

namespace FoX.Care2.Tests
{
	public unsafe class Module1Tests
	{
		/// <summary>
		/// ResItems in native memory, each with the id at offset 0 and its low byte at offset 4.
		/// </summary>
		private static ResItem* Items(params int[] ids)
		{
			// The byte at offset 4 lets Ids detect a copy that moved only the leading int.
			ResItem* ptr = (ResItem*)Module1.@new((uint)(ids.Length * 8));
			for (int i = 0; i < ids.Length; i++)
			{
				*(int*)(ptr + i) = ids[i];
				*((byte*)(ptr + i) + 4) = (byte)ids[i];
			}
			return ptr;
		}

		private static int[] Ids(std.ir* v)
		{
			ResItem* first = *(ResItem**)v;
			// bpt counts the elements between the first and end pointers at offsets 0 and 4, so an
			// empty vector yields an empty array.
			int[] ids = new int[Module1.bpt(first, *(ResItem**)((byte*)v + 4))];
			for (int i = 0; i < ids.Length; i++)
			{
				ids[i] = *(int*)(first + i);
				Assert.Equal((byte)ids[i], *((byte*)(first + i) + 4));
			}
			return ids;
		}

		private static byte[] Bytes(void* ptr, int size)
		{
			return Enumerable.Range(0, size).Select(i => ((byte*)ptr)[i]).ToArray();
		}

		private static bool Empty(std.ir* v)
		{
			// A vector counts as empty only when all three words are zero, not merely when first
			// equals end.
			return *(int*)v == 0 && *(int*)((byte*)v + 4) == 0 && *(int*)((byte*)v + 8) == 0;
		}

		[Fact]
		public void VectorStorage()
		{
			Assert.Equal(4, IntPtr.Size);
			std.ir v;
			Module1.bpb(&v, 10u);
			Assert.Equal(10u, Module1.bpe(&v));
			Assert.Empty(Ids(&v));
			// From a capacity of 10, a request for 11 grows by half: 10 + 10 / 2 = 15.
			Assert.Equal(15u, Module1.bpc(&v, 11u));
			Module1.boi(&v);
			Assert.True(Empty(&v));

			std.ir* vectors = (std.ir*)Module1.@new(36u);
			Module1.bpb(vectors, 1u);
			Module1.bpb(vectors + 1, 600u);
			Module1.bpb(vectors + 2, 2u);
			// Destroys the half-open range [vectors, vectors + 2), leaving the third vector for
			// bog.
			Module1.bln(vectors, vectors + 2, null);
			Assert.True(Empty(vectors) && Empty(vectors + 1));
			Module1.bog(vectors + 2);
			Assert.True(Empty(vectors + 2));
			Module1.bpb(vectors, 3u);
			std.kj kj;
			*(std.ir**)&kj = vectors;
			Module1.bqg(&kj);
			Assert.True(Empty(vectors));
			Module1.bpb(vectors, 3u);
			// With 0 as its second argument, bnt empties the vector and returns the same pointer.
			Assert.True(Module1.bnt(vectors, 0u) == vectors);
			Assert.True(Empty(vectors));
			Module1.bnt(vectors, 1u);
		}

		[Fact]
		public void BpgTakesThePathOfTheBlockSize()
		{
			std.ir v;
			Assert.True(Module1.bpg((std.ka*)&v, 0u) == null);
			Module1.bpb(&v, 511u);
			Assert.Equal(511u, Module1.bpe(&v));
			Module1.boi(&v);
			Module1.bpb(&v, 512u);
			ResItem* big = *(ResItem**)&v;
			// At 512 elements (4096 bytes) the buffer comes back 32-byte aligned. The word just
			// before it points 4 to 35 bytes back.
			Assert.Equal(0u, (uint)big % 32u);
			Assert.InRange((uint)((byte*)big - *(byte**)((byte*)big - 4)), 4u, 35u);
			Module1.boi(&v);
			Assert.True(Empty(&v));
			// 536870912 * 8 overflows 32 bits and is rejected before allocating. 536870911 * 8 =
			// 4294967288 fits, so only the allocation itself fails.
			Assert.Throws<InvalidOperationException>(() => { Module1.bpg(null, 536870912u); });
			Assert.Throws<OutOfMemoryException>(() => { Module1.bpg(null, 536870911u); });
		}

		[Fact]
		public void BpcGrowsByHalfUpToTheCeiling()
		{
			std.ir v;
			*(uint*)&v = 0u;
			*(uint*)((byte*)&v + 8) = 80u;
			// Offsets 0 and 8 give a capacity of 80 / 8 = 10, so 11 yields 15. A request for 20
			// exceeds 15 and is taken as is.
			Assert.Equal(15u, Module1.bpc(&v, 11u));
			Assert.Equal(20u, Module1.bpc(&v, 20u));
			*(uint*)((byte*)&v + 8) = 400000000u * 8u;
			// A capacity of 400000000 would grow to 600000000, which is above 536870911, the
			// largest count whose byte size fits in 32 bits. So that ceiling is returned.
			Assert.Equal(536870911u, Module1.bpc(&v, 1u));
		}

		[Fact]
		public void RangeAssignment()
		{
			ResItem* items = Items(5, 7, 9);
			std.ir v = default(std.ir);
			Module1.bnr(&v, items, items + 3);
			Assert.Equal(new[] { 5, 7, 9 }, Ids(&v));
			std.ir w = default(std.ir);
			Assert.True(Module1.blr(&w, &v) == &w);
			Module1.blt(&w, &v, default(std.bu));
			Assert.Equal(new[] { 5, 7, 9 }, Ids(&w));
			Assert.True(*(ResItem**)&w != *(ResItem**)&v);
			ResItem* first = *(ResItem**)&v;
			// Self-assignment keeps the existing buffer and its contents.
			Assert.True(Module1.blr(&v, &v) == &v);
			Assert.True(*(ResItem**)&v == first);
			Assert.Equal(new[] { 5, 7, 9 }, Ids(&v));
		}

		[Fact]
		public void BoxOverwritesGrowsInPlaceReallocatesAndShrinks()
		{
			ResItem* items = Items(1, 2, 3, 4, 5, 6, 7, 8, 9, 10);
			std.ir v = default(std.ir);
			Module1.bnr(&v, items, items + 2);
			ResItem* first = *(ResItem**)&v;
			Module1.bnr(&v, items + 2, items + 4);
			Assert.Equal(new[] { 3, 4 }, Ids(&v));
			// Two elements fit the capacity of 2, so the buffer is reused.
			Assert.True(*(ResItem**)&v == first);
			Module1.bnr(&v, items, items + 3);
			Assert.Equal(new[] { 1, 2, 3 }, Ids(&v));
			Assert.Equal(3u, Module1.bpe(&v));
			first = *(ResItem**)&v;
			Module1.bnr(&v, items + 9, items + 10);
			Assert.Equal(new[] { 10 }, Ids(&v));
			// Shrinking to one element keeps the capacity of 3.
			Assert.Equal(3u, Module1.bpe(&v));
			Module1.bnr(&v, items + 4, items + 7);
			Assert.Equal(new[] { 5, 6, 7 }, Ids(&v));
			Assert.True(*(ResItem**)&v == first);
			Module1.bnr(&v, items, items + 10);
			Assert.Equal(Enumerable.Range(1, 10), Ids(&v));
			// From a capacity of 3, growth by half gives 4, which is below the 10 needed, so the
			// capacity becomes exactly 10.
			Assert.Equal(10u, Module1.bpe(&v));
			Module1.boi(&v);
		}

		[Fact]
		public void CopyVectorsOfVectors()
		{
			ResItem* items = Items(5, 7, 9);
			std.ir* source = (std.ir*)Module1.@new(24u);
			*source = default(std.ir);
			source[1] = default(std.ir);
			Module1.bnr(source, items, items + 3);
			Module1.bnr(source + 1, items + 1, items + 2);
			std.ir* copy = (std.ir*)Module1.@new(24u);
			std.dy dy;
			// Deep-copies two vectors into uninitialized storage and returns the end of the
			// written range.
			Assert.True(Module1.bki(&dy, source, source + 2, copy) == copy + 2);
			Assert.Equal(new[] { 5, 7, 9 }, Ids(copy));
			Assert.Equal(new[] { 7 }, Ids(copy + 1));
			Assert.Equal(3u, Module1.bpe(copy));
			Assert.True(*(ResItem**)copy != *(ResItem**)source);
			// Assigns [copy + 1, copy + 2) onto copy and returns the end of the destination range.
			Assert.True(Module1.bkh(copy + 1, copy + 2, copy) == copy + 1);
			Assert.Equal(new[] { 7 }, Ids(copy));
			std.ir one;
			Module1.bpq(null, &one, source);
			Assert.Equal(new[] { 5, 7, 9 }, Ids(&one));
		}

		[Fact]
		public void RangeGuardDestroysWhatItBuiltUnlessCommitted()
		{
			ResItem* items = Items(5, 7, 9);
			std.ir* source = (std.ir*)Module1.@new(24u);
			*source = default(std.ir);
			Module1.bnr(source, items, items + 3);
			std.ir* built = (std.ir*)Module1.@new(24u);
			std.kd kd;
			Module1.bnw(&kd, built, null);
			Module1.bos(&kd, source);
			Module1.bos(&kd, source);
			Assert.True(*(std.ir**)((byte*)&kd + 4) == built + 2);
			// Without a preceding bnu, bnv destroys every vector the guard built. After bnu, it
			// leaves them in place.
			Module1.bnv(&kd);
			Assert.True(Empty(built) && Empty(built + 1));
			Module1.bnw(&kd, built, null);
			Module1.bos(&kd, source);
			Module1.bnu(&kd);
			Module1.bnv(&kd);
			Assert.Equal(new[] { 5, 7, 9 }, Ids(built));

			*(uint*)(source + 1) = 0u;
			*(uint*)((byte*)(source + 1) + 4) = 4294967288u;
			*built = default(std.ir);
			// The second source's end pointer lies so far past its start that copying it throws.
			// bmu must then destroy the copy of the first source it already built.
			Assert.Throws<InvalidOperationException>(() => { Module1.bmu(source, source + 2, built, null); });
			Assert.True(Empty(built));
		}

		[Fact]
		public void TreeNodes()
		{
			std.jn head = default(std.jn);
			*((byte*)&head + 13) = 1;
			std.cs tree;
			*(std.jn**)&tree = &head;
			std.kc value = default(std.kc);
			*(int*)&value = 5;
			// bom stores the value at offset 16, points all three links at the head and clears the
			// bytes at 12 and 13.
			std.jn* node = Module1.bom(&tree, &value);
			Assert.Equal(5, *(int*)((byte*)node + 16));
			Assert.True(*(std.jn**)node == &head && *(std.jn**)((byte*)node + 4) == &head && *(std.jn**)((byte*)node + 8) == &head);
			Assert.Equal(0, *((byte*)node + 12) | *((byte*)node + 13));
			Module1.blz((std.gl*)&tree, null, node);
			// 134217727 * 32 still fits in 32 bits, but 134217728 * 32 = 2^32 does not.
			Assert.Equal(134217727u * 32u, Module1.blp(134217727u));
			Assert.Throws<InvalidOperationException>(() => { Module1.blp(134217728u); });
		}

		[Fact]
		public void BlzFreesASubtreeDownToTheNilNode()
		{
			std.jn head = default(std.jn);
			*((byte*)&head + 13) = 1;
			std.cs tree;
			*(std.jn**)&tree = &head;
			std.kc value = default(std.kc);
			std.jn* root = Module1.bly(&tree, &value, default(std.cs._Copy_tag), default(std.bu));
			std.jn* left = Module1.bom(&tree, &value);
			*(std.jn**)root = left;
			*(std.jn**)left = Module1.bom(&tree, &value);
			*(std.jn**)((byte*)root + 8) = Module1.bom(&tree, &value);
			Module1.blz((std.gl*)&tree, null, root);
			// The head, marked by byte 13, is where freeing stops, and it stays untouched.
			Assert.Equal(1, *((byte*)&head + 13));
		}

		[Fact]
		public void NodeHolderFreesANodeNotReleased()
		{
			std.ki ki;
			Module1.bqe(&ki, null);
			Assert.True(*(std.jn**)((byte*)&ki + 4) == null);
			Module1.bqc(&ki);
			Assert.True(*(std.jn**)((byte*)&ki + 4) != null);
			Module1.bqb(&ki);
			Module1.bqc(&ki);
			// bqd hands over the node and clears the holder, so the next bqb frees nothing and biw
			// frees the node.
			std.jn* node = Module1.bqd(&ki);
			Assert.True(node != null && *(std.jn**)((byte*)&ki + 4) == null);
			Module1.bqb(&ki);
			Module1.biw(null, node);
		}

		[Fact]
		public void ElementCopies()
		{
			ResItem64* items = (ResItem64*)Module1.@new(160u);
			for (int i = 0; i < 160; i++)
			{
				((byte*)items)[i] = (byte)i;
			}
			std.jt jt;
			*(ResItem64**)((byte*)&jt + 4) = items + 1;
			Module1.biz(&jt, items);
			Module1.bld(&jt, items);
			// biz and bld each build a copy of items[0] at offset 4's position and advance it,
			// from items + 1 to items + 3.
			Assert.True(*(ResItem64**)((byte*)&jt + 4) == items + 3);
			Assert.Equal(Bytes(items, 80), Bytes(items + 1, 80));
			Module1.bkr(items + 3, items + 4, items);
			Module1.bmf(null, items + 1, items + 3);
			Module1.bng(null, items + 2, items + 3);
			Assert.Equal(Bytes(items + 3, 40), Bytes(items, 40));
			Assert.Equal(Bytes(items, 120), Bytes(items + 1, 120));

			std.df* dfs = (std.df*)Module1.@new(96u);
			for (int i = 0; i < 96; i++)
			{
				((byte*)dfs)[i] = (byte)i;
			}
			Assert.True(Module1.bkm(null, dfs, dfs + 2, dfs + 2) == dfs + 4);
			Assert.Equal(Bytes(dfs, 48), Bytes(dfs + 2, 48));
			*(int*)(dfs + 3) = 42;
			Assert.True(Module1.bkl(dfs + 3, dfs + 4, dfs) == dfs + 1);
			Assert.Equal(Bytes(dfs + 3, 24), Bytes(dfs, 24));

			MaestroSearchResult result = default(MaestroSearchResult);
			MaestroSearchResult source = default(MaestroSearchResult);
			*(byte*)&source = 42;
			Module1.blx(null, &result, &source);
			Assert.Equal(Bytes(&source, sizeof(MaestroSearchResult)), Bytes(&result, sizeof(MaestroSearchResult)));
		}

		[Fact]
		public void RangeHelpers()
		{
			int* ints = stackalloc int[8];
			for (int i = 0; i < 8; i++)
			{
				ints[i] = i + 1;
			}
			Assert.Equal(3, Module1.bks(ints, ints + 3));
			Assert.True(Module1.bku(ints, 2) == ints + 2);
			// Copying 1, 2, 3 onto slots 2 to 4 overlaps the source. The result 1, 2, 1, 2, 3
			// shows the overlap is handled, where a naive forward copy gives 1, 2, 1, 2, 1.
			Assert.True(Module1.bjb(ints, ints + 3, ints + 2) == ints + 5);
			Assert.True(Module1.blq(ints + 6, ints + 8, ints, null) == ints + 2);
			Assert.Equal(new[] { 7, 8, 1, 2, 3, 6, 7, 8 }, Enumerable.Range(0, 8).Select(i => ints[i]));
			// These counts only subtract pointers: 36 bytes are 3 ir, and 48 bytes are 2 df or 4
			// FullResItem.
			Assert.Equal(3, Module1.bkf((std.ir*)ints, (std.ir*)((byte*)ints + 36)));
			Assert.Equal(2, Module1.bkj((std.df*)ints, (std.df*)((byte*)ints + 48)));
			Assert.Equal(4, Module1.bkn((FullResItem*)ints, (FullResItem*)((byte*)ints + 48)));

			float* floats = stackalloc float[4];
			floats[0] = 1.5f;
			floats[1] = 2.5f;
			Assert.Equal(2, Module1.bjh(floats, floats + 2));
			Assert.True(Module1.bjm(floats, 2) == floats + 2);
			Assert.True(Module1.bjo(null, floats, floats + 2, floats + 2) == floats + 4);
			Assert.Equal(2.5f, floats[3]);

			ushort* shorts = stackalloc ushort[4];
			shorts[0] = 7;
			shorts[1] = 9;
			Assert.Equal(2, Module1.bjx(shorts, shorts + 2));
			Assert.True(Module1.bkc(shorts, 3) == shorts + 3);
			Assert.True(Module1.bke(null, shorts, shorts + 2, shorts + 1) == shorts + 3);
			Assert.Equal(new ushort[] { 7, 7, 9 }, new[] { shorts[0], shorts[1], shorts[2] });

			eStrType* types = (eStrType*)ints;
			Assert.Equal(2, Module1.bjp(types, types + 2));
			Assert.True(Module1.bju(types, 3) == types + 3);
			// ints now holds 7, 8, 1, 2, 3, 6, 7, 8, so copying elements 4 and 5 to the front
			// makes types[0] equal 3.
			Assert.True(Module1.bjw(null, types + 4, types + 6, types) == types + 2);
			Assert.Equal(3, (int)types[0]);

			TextItem** texts = (TextItem**)ints;
			Assert.Equal(2, Module1.bkw(texts, texts + 2));
			Assert.True(Module1.bky(texts, 1) == texts + 1);
			Assert.True(Module1.bkz(texts + 1, texts + 2, texts) == texts + 1);
			Assert.True(texts[0] == texts[1]);
		}
	}
}
