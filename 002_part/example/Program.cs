/*
 * Parses the command-line ids, fills an unmanaged block with them and passes ranges of it to
 * Module1's routines, printing size, capacity and items after each step through Print and Items.
 * The same ir takes three ranges, is copied into ir2, and both are torn down with boi. A
 * hand-built head then receives one node from bom that blz erases.
 */
using System;
using System.Linq;
using FoX.Care2;

/// <summary>
/// Builds a vector of ResItems from the ids on the command line, assigns, copies and tears it
/// down, then buys and erases one tree node, printing each step. Runs only in a 32-bit process.
/// </summary>
internal static class Program
{
	internal unsafe static int Main(string[] args)
	{
		// Any argument that is not an int empties the array, so the usage path runs, as it does
		// with no arguments.
		int[] array = new int[args.Length];
		for (int i = 0; i < args.Length; i++)
		{
			if (!int.TryParse(args[i], out array[i]))
			{
				array = new int[0];
				break;
			}
		}
		if (array.Length == 0)
		{
			Console.WriteLine("usage: care2-example.sh <id>...");
			return 2;
		}
		int num = array.Length;
		// Room for 2*num items of 8 bytes, each half filled with the ids, the int at offset 0 and
		// its low byte at 4: ids 5 300 give 5/5 300/44 5/5 300/44.
		ResItem* ptr = (ResItem*)Module1.@new((uint)(num * 16));
		for (int j = 0; j < num * 2; j++)
		{
			*(int*)((byte*)ptr + j * 8) = array[j % num];
			*((byte*)ptr + j * 8 + 4) = (byte)array[j % num];
		}
		std.forward_iterator_tag forward_iterator_tag = default(std.forward_iterator_tag);
		std.ir ir = default(std.ir);
		// Ranges of num, 2*num and one item.
		Module1.box(&ir, ptr, (ResItem*)((byte*)ptr + num * 8), forward_iterator_tag);
		Program.Print("built from the ids", &ir);
		Module1.box(&ir, ptr, (ResItem*)((byte*)ptr + num * 16), forward_iterator_tag);
		Program.Print("assigned the ids twice", &ir);
		Module1.box(&ir, ptr, (ResItem*)((byte*)ptr + 8), forward_iterator_tag);
		Program.Print("assigned the first id", &ir);
		std.ir ir2;
		std.dy dy;
		// The address 12 bytes past ir ends a source range of one ir.
		Module1.bki(&dy, &ir, (std.ir*)((byte*)&ir + 12), &ir2);
		Program.Print("copied with bki", &ir2);
		Console.WriteLine("copy equal to its source: {0}", Program.Items(&ir2) == Program.Items(&ir));
		Module1.boi(&ir2);
		Module1.boi(&ir);
		Program.Print("torn down", &ir);
		Module1.delete((void*)ptr, (uint)(num * 16));

		// Laid out as in bpi: links at 0, 4 and 8, here all to itself, colour at 12 and nil flag
		// at 13, here both 1, value at 16.
		std.jn* ptr2 = (std.jn*)Module1.@new(32u);
		*(std.jn**)ptr2 = ptr2;
		*(std.jn**)((byte*)ptr2 + 4) = ptr2;
		*(std.jn**)((byte*)ptr2 + 8) = ptr2;
		*((byte*)ptr2 + 12) = 1;
		*((byte*)ptr2 + 13) = 1;
		std.cs cs;
		*(std.jn**)(&cs) = ptr2;
		std.kc kc = default(std.kc);
		*(int*)(&kc) = array[0];
		std.jn* ptr3 = Module1.bom(&cs, &kc);
		Console.WriteLine("node bought: value {0}, colour {1}, nil flag {2}, links at the head: {3}", *(int*)((byte*)ptr3 + 16),
			*((byte*)ptr3 + 12), *((byte*)ptr3 + 13), *(std.jn**)ptr3 == ptr2 && *(std.jn**)((byte*)ptr3 + 8) == ptr2);
		Module1.blz((std.gl*)(&cs), (std.gm*)(&cs), ptr3);
		Console.WriteLine("node erased; head nil flag {0}", *((byte*)ptr2 + 13));
		Module1.delete((void*)ptr2, 32u);
		return 0;
	}

	private unsafe static void Print(string step, std.ir* r)
	{
		// First sits at offset 0 and last at 4, as boi reads them.
		Console.WriteLine("{0}: size {1}, capacity {2}, items [{3}]", step, Module1.bpt(*(ResItem**)r, *(ResItem**)((byte*)r + 4)), Module1.bpe(r), Program.Items(r));
	}

	/// <summary>
	/// Each item as its int at offset 0 and its byte at offset 4.
	/// </summary>
	private unsafe static string Items(std.ir* r)
	{
		ResItem* ptr = *(ResItem**)r;
		int num = Module1.bpt(ptr, *(ResItem**)((byte*)r + 4));
		return string.Join(" ", Enumerable.Range(0, num).Select(i => string.Format("{0}/{1}", *(int*)((byte*)ptr + i * 8), *((byte*)ptr + i * 8 + 4))));
	}
}
