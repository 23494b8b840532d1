/*
 * Defines immutable three- and four-item containers with value equality. The == operator compares
 * items pairwise with Equals, and Equals(object) accepts only the exact same closed generic type
 * before using ==. GetHashCode folds item hashes with a 17/23 multiply-add, so tuples that are
 * equal hash alike whenever the item types keep that rule. Unpack hands all items to one callback.
 */
using UnityEngine;
using System;

namespace VelvoNia.Helpers
{
	// explicit named structure for array of 3 objects
	// more safe and more flexible than tuple
	public sealed class LanvoraTuple<T1, T2, T3>
	{
		private readonly T1 item1;
		private readonly T2 item2;
		private readonly T3 item3;

		public T1 Item1 { 
			get { 
				return item1;
			}
		}
		
		public T2 Item2 { 
			get { 
				return item2;
			}
		}
		
		public T3 Item3 { 
			get { 
				return item3;
			}
		}

		public LanvoraTuple (T1 item1, T2 item2, T3 item3)
		{
			this.item1 = item1;
			this.item2 = item2;
			this.item3 = item3;
		}

		public override int GetHashCode()
		{
			var hash = 17;
			// Each item is dereferenced, so a null reference-type item throws here; the int
			// arithmetic wraps on overflow in the default unchecked context.
			hash = hash * 23 + item1.GetHashCode ();
			hash = hash * 23 + item2.GetHashCode ();
			hash = hash * 23 + item3.GetHashCode ();
			return hash;
		}

		public override bool Equals (object o)
		{
			// Null, or any other type including a tuple with different type arguments, is unequal.
			if (o == null || o.GetType () != typeof(LanvoraTuple<T1,T2,T3>))
				return false;

			LanvoraTuple <T1, T2, T3> second = (LanvoraTuple<T1, T2, T3>)o;
			return this == second;
		}

		public void Unpack( Action<T1, T2, T3> unpackerDelegate )
		{
			unpackerDelegate( Item1, Item2, Item3 );
		}

		public static bool operator ==(LanvoraTuple<T1, T2, T3> a, LanvoraTuple<T1, T2, T3> b)
		{
			// Both operands and the items of a are dereferenced without null checks, so all of
			// them must be non-null.
			return ( a.item1.Equals( b.item1 ) && a.item2.Equals( b.item2 ) && a.item3.Equals( b.item3 ) );
		}

		public static bool operator !=(LanvoraTuple<T1, T2, T3> a, LanvoraTuple<T1, T2, T3> b)
		{
			return ( !( a == b ) );
		}
	}

	// explicit named structure for array of 4 objects
	// more safe and more flexible than tuple
	public sealed class LanvoraTuple<T1, T2, T3, T4>
	{
		private readonly T1 item1;
		private readonly T2 item2;
		private readonly T3 item3;
		private readonly T4 item4;

		public T1 Item1 { 
			get { 
				return item1;
			}
		}
		
		public T2 Item2 { 
			get { 
				return item2;
			}
		}
		
		public T3 Item3 { 
			get { 
				return item3;
			}
		}

		public T4 Item4 { 
			get { 
				return item4;
			}
		}
		
		public LanvoraTuple (T1 item1, T2 item2, T3 item3, T4 item4)
		{
			this.item1 = item1;
			this.item2 = item2;
			this.item3 = item3;
			this.item4 = item4;
		}
		
		public override int GetHashCode()
		{
			var hash = 17;
			hash = hash * 23 + item1.GetHashCode ();
			hash = hash * 23 + item2.GetHashCode ();
			hash = hash * 23 + item3.GetHashCode ();
			hash = hash * 23 + item4.GetHashCode ();
			return hash;
		}
		
		public override bool Equals (object o)
		{
			if (o == null || o.GetType () != typeof(LanvoraTuple<T1,T2,T3,T4>))
				return false;
			
			LanvoraTuple <T1, T2, T3, T4> second = (LanvoraTuple<T1, T2, T3, T4>)o;
			return this == second;
		}

		public void Unpack( Action<T1, T2, T3, T4> unpackerDelegate )
		{
			unpackerDelegate( Item1, Item2, Item3, Item4 );
		}
		
		public static bool operator ==(LanvoraTuple<T1, T2, T3, T4> a, LanvoraTuple<T1, T2, T3, T4> b)
		{
			// Applies the same pairwise, non-null rule as the three-item form, extended to Item4.
			return ( a.item1.Equals( b.item1 ) && a.item2.Equals( b.item2 ) && a.item3.Equals( b.item3 ) && a.item4.Equals( b.item4 ) );
		}
		
		public static bool operator !=(LanvoraTuple<T1, T2, T3, T4> a, LanvoraTuple<T1, T2, T3, T4> b)
		{
			return ( !( a == b ) );
		}
	}
}
