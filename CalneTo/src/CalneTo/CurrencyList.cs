/*
 * IOSets keeps a list of CurrencySet objects and writes it to, or reads it from, a binary file. A
 * CurrencySet holds an optional base item and an ordered list of items. UpdateValues refreshes
 * each value by name from an indexedHash and records whether it rose or fell. CalculateSet then
 * turns an amount into Config.strResult records that convert from the base to each item, or back.
 * SaveSets and LoadSets must keep the same field order, or existing files will read wrongly.
 */
using System;
using System.Collections;
using System.Windows.Forms;
using System.Security;

namespace CalneTo
{
	using Direction = Config.direction;
	public class IOSets
	{
		/// <summary>
		/// Holds the sets added by AddSet, or the list adopted by RemoveSet; SaveSets writes
		/// exactly these.
		/// </summary>
		private ArrayList myArray = new ArrayList();

		public void AddSet(CurrencySet tempSet)
		{
			myArray.Add(tempSet);
		}
		public void SaveSets(string filename)
		{
			if(System.IO.File.Exists(filename))
			{
				System.IO.File.Delete(filename);
			}
			System.IO.FileStream fs = new System.IO.FileStream(filename, System.IO.FileMode.Create, System.IO.FileAccess.Write);
			System.IO.BinaryWriter w = new System.IO.BinaryWriter(fs);
			for(int i=0;i<myArray.Count;i++)
			{
				CurrencySet tempSet = (CurrencySet)myArray[i];
				// Each record is an Int32 item count, an Int32 base flag (1 or 0), the base name
				// and value when the flag is set, and then count pairs of name and value;
				// BinaryWriter writes strings with a length prefix.
				w.Write(tempSet.Count);
				if(tempSet.HaveBase)
				{
					w.Write(1);//i have base
					w.Write(tempSet.GetBase().Name);
					w.Write(tempSet.GetBase().Val);
				}
				else w.Write(0);
				for(int j=0;j<tempSet.Count;j++)
				{
					w.Write(tempSet[j].Name);
					w.Write(tempSet[j].Val);
				}
			}
			w.Flush();
			w.Close();
			fs.Close();
		}
		/// <summary>
		/// Removes the set from the given list and adopts that same list instance as the one
		/// SaveSets writes, so later changes by the caller show up here too.
		/// </summary>
		public ArrayList RemoveSet(CurrencySet mySet,ArrayList arraySet)
		{
			arraySet.Remove(mySet);
			myArray = arraySet;
			return arraySet;
		}

		/// <summary>
		/// Returns null, not an empty list, when the file is missing or empty, so callers must
		/// check for null.
		/// </summary>
		public ArrayList LoadSets(String filename)
		{
			ArrayList ar = new ArrayList();
			System.IO.FileInfo f = new System.IO.FileInfo(filename);

			if(!System.IO.File.Exists(filename)|| f.Length==0)
			{
				ar = null;
			}
			else
			{
				System.IO.FileStream fs = new System.IO.FileStream(filename, System.IO.FileMode.Open, System.IO.FileAccess.Read);
				System.IO.BinaryReader r = new System.IO.BinaryReader(fs);
				// Records are read whole until the position reaches the end; a file cut off inside
				// a record makes a read throw EndOfStreamException.
				while(fs.Position<fs.Length)
				{
					CurrencySet tempSet = new CurrencySet();
					// The count is read before the base flag, in the order SaveSets writes them;
					// the base item is not one of the cnt items.
					int cnt = r.ReadInt32();
					int havebase = r.ReadInt32();
					if(havebase!=0)
					{
						CurrencyItem tempItem = new CurrencyItem();
						tempItem.Name = r.ReadString();
						tempItem.Val = r.ReadDouble();
						tempSet.SetBaseItem(tempItem);
					}
					for(int i=0;i<cnt;i++)
					{
						CurrencyItem tempItem = new CurrencyItem();
						tempItem.Name = r.ReadString();
						tempItem.Val = r.ReadDouble();
						tempSet.AddItem(tempItem);
					}
					ar.Add(tempSet);
				}
				r.Close();
				fs.Close();
			}
			return ar;
		}

	}
	public class CurrencySet
	{
		#region props & init
		Config.SetType type;
		/// <summary>
		/// lcount stays in step with resArray through AddItem, RemoveItemByName, RemoveLastItem and
		/// Clear; the indexer setter replaces an item without changing it.
		/// </summary>
		public int Count{get{return lcount;}}
		public string getName()
		{
			// The name is rebuilt on every call, so the value SetBaseItem stores is overwritten; a
			// base USD with items EUR and GBP gives "USD::EUR/GBP".
			setName ="";
			for(int i=0;i<resArray.Count;i++)
			{
				setName+=((CurrencyItem)resArray[i]).Name;
				if(i<resArray.Count-1) setName+=dChar;
			}
			if(HaveBase)
			{
				setName = baseItem.Name+"::"+ setName;
			}
			return setName;
		}
		public CurrencyItem this[int index]
		{
			set
			{
				if(index>resArray.Count)
				{
					throw new IndexOutOfRangeException();
				}
				else
				{
					resArray[index] = value;
				}
			}
			get
			{
				// An out-of-range index makes ArrayList throw ArgumentOutOfRangeException.
				return (CurrencyItem)resArray[index];
			}
		}

		char dChar ='/';
		string setName="";
		
		ArrayList resArray = new ArrayList();
		int lcount = 0;
		#endregion
		public CurrencySet()
		{
		}
		public CurrencySet(Config.SetType inType)
		{
			type = inType;
		}

		#region Base Ops
		/// <summary>
		/// HaveBase and baseItem must agree, and SetBaseItem, RemoveBase and Clear change them
		/// together.
		/// </summary>
		public bool HaveBase = false;
		CurrencyItem baseItem = null;
		#endregion
		public void Clear()
		{
			resArray.Clear();
			baseItem = null;
			setName = "";
			HaveBase = false;
			lcount = 0;
		}

		public void AddItem(CurrencyItem item)
		{
			resArray.Add(item);
			lcount++;
		}

		public void RemoveItemByName(string delName)
		{
			// One call can remove both the base and a list item with the same name; only the first
			// matching list item is removed.
			if(HaveBase && delName==baseItem.Name)
			{
				RemoveBase();
			}
			for(int i=0;i<resArray.Count;i++)
			{
				if(((CurrencyItem)resArray[i]).Name==delName)
				{
					resArray.RemoveAt(i);
					lcount--;
					return;
				}
			}
		}

		public void RemoveLastItem()
		{
			// With no items left, the call clears the whole set, base included; otherwise only the
			// last item goes and the base stays.
			if(lcount==0)
			{
				Clear();
				return;
			}
			resArray.RemoveAt(resArray.Count-1);
			lcount--;
			
		}

		#region Base Ops
		public void RemoveBase()
		{
			baseItem = null;
			HaveBase = false;
		}


		public void SetBaseItem(CurrencyItem item)
		{
			// Replaces any existing base without adding it to the item list.
			baseItem = item;
			HaveBase = true;
			setName = item.Name;
            setName +="::";
		}

		public CurrencyItem GetBase()
		{
			return baseItem;
		}
		#endregion

		/// <summary>
		/// Each name, base and items alike, is looked up in myStorage and the result is unboxed as
		/// a double, so a lookup that does not yield a boxed double makes the cast throw.
		/// </summary>
		public void UpdateValues(indexedHash myStorage)
		{
			if(HaveBase)
			{
				// The old value is compared with the new one: higher old gives DN, lower gives UP
				// and equal gives NA, so 1.10 going to 1.05 gives DN. With NaN none of the three
				// tests is true and EDir keeps its previous value.
				if(baseItem.Val>(double)myStorage[baseItem.Name])
				{
					baseItem.EDir=Direction.DN;
				}
				if(baseItem.Val<(double)myStorage[baseItem.Name])
				{
					baseItem.EDir=Direction.UP;
				}
				if(baseItem.Val==(double)myStorage[baseItem.Name])
				{
					baseItem.EDir=Direction.NA;
				}
				baseItem.Val = (double)myStorage[baseItem.Name];
			}
				for(int i=0;i<resArray.Count;i++)
				{
					if(((CurrencyItem)resArray[i]).Val>(double)myStorage[((CurrencyItem)resArray[i]).Name])
					{
						((CurrencyItem)resArray[i]).EDir=Direction.DN;
					}
					if(((CurrencyItem)resArray[i]).Val<(double)myStorage[((CurrencyItem)resArray[i]).Name])
					{
						((CurrencyItem)resArray[i]).EDir=Direction.UP;
					}
					if(((CurrencyItem)resArray[i]).Val==(double)myStorage[((CurrencyItem)resArray[i]).Name])
					{
						((CurrencyItem)resArray[i]).EDir=Direction.NA;
					}
					((CurrencyItem)resArray[i]).Val = (double)myStorage[((CurrencyItem)resArray[i]).Name];

				}

		}

		/// <summary>
		/// When direction is true, baseAmount is converted from the base into each item as amount *
		/// item.Val / base.Val; when false, it goes the other way. With a base value of 1, an item
		/// value of 1.2 and an amount of 100, true gives 120, and false at accuracy 2 gives 83.33.
		/// EDirection is taken from the target currency.
		/// </summary>
		public ArrayList CalculateSet(double baseAmount,int accuracy,bool direction,indexedHash myStorage)
		{
			ArrayList resultValues = new ArrayList();
			if(baseItem==null)
			{
				// Without a base the first item serves as one for this call only, and a pair
				// needs two items.
				if(resArray.Count<2) return resultValues;
				// This local shadows the field, so the set still has no base afterward; only items
				// 0 and 1 are used and later items are ignored.
				CurrencyItem baseItem = (CurrencyItem)resArray[0];
				if(direction)
				{
					Config.strResult tempRes;
					tempRes.fromName = baseItem.Name;
					tempRes.fromAmount = baseAmount;
					tempRes.toName = ((CurrencyItem)resArray[1]).Name;
					tempRes.EDirection = ((CurrencyItem)resArray[1]).EDir;
					if(baseItem.Val==0)
					{
						// A zero divisor gives -1 instead of dividing, so -1 marks a result that
						// cannot be used.
						tempRes.toAmount = -1;
						resultValues.Add(tempRes);
					}
					else
					{
						tempRes.toAmount = baseAmount*((CurrencyItem)resArray[1]).Val/baseItem.Val;
						// Math.Round takes a digit count from 0 to 15 and throws
						// ArgumentOutOfRangeException outside that range; a midpoint rounds to the
						// even digit.
						tempRes.toAmount = System.Math.Round(tempRes.toAmount,accuracy);
						// A result that rounds to 0 is also reported as -1.
						if(tempRes.toAmount==0) tempRes.toAmount = -1;
						resultValues.Add(tempRes);
					}
				}
				else
				{
					Config.strResult tempRes;
					tempRes.fromName = ((CurrencyItem)resArray[1]).Name;
					tempRes.fromAmount = baseAmount;
					tempRes.toName =  baseItem.Name;
					tempRes.EDirection = baseItem.EDir;
					if(((CurrencyItem)resArray[1]).Val==0)
					{
						tempRes.toAmount = -1;
						resultValues.Add(tempRes);
					}
					else
					{
						tempRes.toAmount = baseAmount*baseItem.Val/((CurrencyItem)resArray[1]).Val;
						tempRes.toAmount = System.Math.Round(tempRes.toAmount,accuracy);
						if(tempRes.toAmount==0) tempRes.toAmount = -1;
						resultValues.Add(tempRes);
					}
				}

			}
				else
				{
					if(direction)
					{
						// With a real base, there is one result for each item, in list order.
						for(int i=0;i<resArray.Count;i++)
						{
							Config.strResult tempRes;
							tempRes.fromName = baseItem.Name;
							tempRes.fromAmount = baseAmount;
							tempRes.toName = ((CurrencyItem)resArray[i]).Name;
							tempRes.EDirection = ((CurrencyItem)resArray[i]).EDir;
							if(baseItem.Val==0)
							{
								tempRes.toAmount = -1;
								resultValues.Add(tempRes);
							}
							else
							{
								tempRes.toAmount = baseAmount*((CurrencyItem)resArray[i]).Val/baseItem.Val;
								tempRes.toAmount = System.Math.Round(tempRes.toAmount,accuracy);
								if(tempRes.toAmount==0) tempRes.toAmount = -1;
								resultValues.Add(tempRes);
							}
						}
					}
					else
					{
						for(int i=0;i<resArray.Count;i++)
						{
							Config.strResult tempRes;
							tempRes.fromName = ((CurrencyItem)resArray[i]).Name;
							tempRes.fromAmount = baseAmount;
							tempRes.toName =  baseItem.Name;
							tempRes.EDirection = baseItem.EDir;
							if(((CurrencyItem)resArray[i]).Val==0)
							{
								tempRes.toAmount = -1;
								resultValues.Add(tempRes);
							}
							else
							{
								// Reverse conversion: each item's amount is turned into the base,
								// using that item's value as the divisor.
								tempRes.toAmount = baseAmount*baseItem.Val/((CurrencyItem)resArray[i]).Val;
								tempRes.toAmount = System.Math.Round(tempRes.toAmount,accuracy);
								if(tempRes.toAmount==0) tempRes.toAmount = -1;
								resultValues.Add(tempRes);
							}
						}
					}
				}
			return resultValues;
		}


		/// <summary>
		/// Performs the same computation as the overload above, but without the storage argument.
		/// </summary>
		public ArrayList CalculateSet(double baseAmount,int accuracy,bool direction)
		{
			ArrayList resultValues = new ArrayList();
			if(baseItem==null)
			{
				// Without a base the first item serves as one for this call only, and a pair
				// needs two items.
				if(resArray.Count<2) return resultValues;
				// As above, the local base is used only for this call, and only the first two
				// items take part.
				CurrencyItem baseItem = (CurrencyItem)resArray[0];
				if(direction)
				{
					Config.strResult tempRes;
					tempRes.fromName = baseItem.Name;
					tempRes.fromAmount = baseAmount;
					tempRes.toName = ((CurrencyItem)resArray[1]).Name;
					tempRes.EDirection = ((CurrencyItem)resArray[1]).EDir;
					if(baseItem.Val==0)
					{
						tempRes.toAmount = -1;
						resultValues.Add(tempRes);
					}
					else
					{
						tempRes.toAmount = baseAmount*((CurrencyItem)resArray[1]).Val/baseItem.Val;
						tempRes.toAmount = System.Math.Round(tempRes.toAmount,accuracy);
						if(tempRes.toAmount==0) tempRes.toAmount = -1;
						resultValues.Add(tempRes);
					}
				}
				else
				{
					Config.strResult tempRes;
					tempRes.fromName = ((CurrencyItem)resArray[1]).Name;
					tempRes.fromAmount = baseAmount;
					tempRes.toName =  baseItem.Name;
					tempRes.EDirection = baseItem.EDir;
					if(((CurrencyItem)resArray[1]).Val==0)
					{
						tempRes.toAmount = -1;
						resultValues.Add(tempRes);
					}
					else
					{
						tempRes.toAmount = baseAmount*baseItem.Val/((CurrencyItem)resArray[1]).Val;
						tempRes.toAmount = System.Math.Round(tempRes.toAmount,accuracy);
						if(tempRes.toAmount==0) tempRes.toAmount = -1;
						resultValues.Add(tempRes);
					}
				}

			}
				else
				{
					// Forward conversion gives one result for each item, with the base value as
					// the divisor and -1 when it is zero.
					if(direction)
					{
						for(int i=0;i<resArray.Count;i++)
						{
							Config.strResult tempRes;
							tempRes.fromName = baseItem.Name;
							tempRes.fromAmount = baseAmount;
							tempRes.toName = ((CurrencyItem)resArray[i]).Name;
							tempRes.EDirection = ((CurrencyItem)resArray[i]).EDir;
							if(baseItem.Val==0)
							{
								tempRes.toAmount = -1;
								resultValues.Add(tempRes);
							}
							else
							{
								tempRes.toAmount = baseAmount*((CurrencyItem)resArray[i]).Val/baseItem.Val;
								tempRes.toAmount = System.Math.Round(tempRes.toAmount,accuracy);
								if(tempRes.toAmount==0) tempRes.toAmount = -1;
								resultValues.Add(tempRes);
							}
						}
					}
					else
					{
						for(int i=0;i<resArray.Count;i++)
						{
							Config.strResult tempRes;
							tempRes.fromName = ((CurrencyItem)resArray[i]).Name;
							tempRes.fromAmount = baseAmount;
							tempRes.toName =  baseItem.Name;
							tempRes.EDirection = baseItem.EDir;
							if(((CurrencyItem)resArray[i]).Val==0)
							{
								tempRes.toAmount = -1;
								resultValues.Add(tempRes);
							}
							else
							{
								// Divides by the item's value and gives -1 when it is zero or when
								// the rounded result is 0.
								tempRes.toAmount = baseAmount*baseItem.Val/((CurrencyItem)resArray[i]).Val;
								tempRes.toAmount = System.Math.Round(tempRes.toAmount,accuracy);
								if(tempRes.toAmount==0) tempRes.toAmount = -1;
								resultValues.Add(tempRes);
							}
						}
					}
				}
			return resultValues;
		}
	}


}
