/*
 * Wraps System.Random with its seed and a counter Number that every draw method raises by one.
 * Because of this counter, a sequence can be rebuilt at a known position: Reset(seed, number)
 * reseeds and then draws number values to fast-forward.
 */
using System;
using UnityEngine;

namespace Alvanix.rLib
{
	public class rRandom
	{
		protected System.Random _rand;
		
		public rRandom() : this( Environment.TickCount ) {}
		public rRandom( int seed ) {
			Reset( seed );
		}
		public rRandom( int seed, int number )
		{
			Reset( seed, number );
		}
		
		public static rRandom sCommon = new rRandom( Environment.TickCount );

		public int Seed { get; private set; }
		public int Number { get; private set; }

		public void Reset() {
			Reset( Environment.TickCount );
		}
		
		public void Reset( int seed ) {
			Seed = seed;
			_rand = new System.Random( Seed );
			Number = 0;
		}

		public void Reset( int seed, int number ) {
			Reset( seed );
			
			Number = 0;
			
			// Next() raises Number itself, so the loop ends with Number equal to number; a number
			// of zero or less draws nothing.
			while( Number < number ) {
				Next();
			}
		}

		public int Next() {
			Number ++;
			return _rand.Next();
		}

		public int Next( int min, int max ) {
			Number ++;
			// max is inclusive here, so Next(1, 6) can return 6, because System.Random treats its
			// upper bound as exclusive.
			return _rand.Next( min, max + 1 );
		}

		public float NextFloat() {
			Number ++;
			return (float)_rand.NextDouble();
		}
		public double NextDouble() {
			Number ++;
			return _rand.NextDouble();
		}

		public int Choice( params int[] odds )
		{
			int sum = 0;
			foreach( int odd in odds )
			{
				sum += odd;
			}
			
			// Picks an index with chance proportional to its weight. For odds 1,3 the sum is 4 and
			// rem falls in 0..3: rem 0 returns index 0, and rem 1 to 3 return index 1. If all
			// weights are zero, the loop finds nothing and index 0 is returned.
			int rem = Next( 0, sum - 1 );
			for( int i = 0; i < odds.Length; ++i )
			{
				if( ( rem -= odds[i] ) < 0 )
				{
					return i;
				}
			}
			
			return 0;
		}
	}
}
