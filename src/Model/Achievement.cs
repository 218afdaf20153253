/*
 * Achievement model: each achievement follows the threshold sequence of one AchievementType. It
 * stores its progress in curState and the position of the next threshold in curIndex, and it is
 * available when enabled and its progress has reached that threshold. ReservedAchievements fixes
 * ids 0 to 3 for the base achievements, and LastFreeId marks where generated ids start.
 * AchievementType instances are created once as statics, and each Index is also that type's
 * position in Values, which Achievement.type stores.
 */
namespace HoneyClicker.Model
{
    public class ReservedAchievements
    {
        public const int TotalMoney = 0;
        public const int ClickerMoney = 1;
        public const int TotalInventory = 2;
        public const int TotalMoneyInventory = 3;

        public const int LastFreeId = 4;
    }

    public class AchievementType
    {
        /// <summary>
        /// Declared before the static instances, so it is 0 when they are built in textual order;
        /// this gives TypeI, TypeII and TypeIII the indices 0, 1 and 2.
        /// </summary>
        private static int indexCounter = 0;
        public static readonly AchievementType TypeI = new AchievementType(new ulong[] { 1, 10, 25, 50, 100, 200, 400});
        /// <summary>
        /// Thresholds built with Math.Pow are doubles cast to ulong. Powers of ten up to 10^15 are
        /// exact in a double.
        /// </summary>
        public static readonly AchievementType TypeII = new AchievementType(new ulong[] { 100, (ulong)System.Math.Pow(10, 4),
         (ulong)System.Math.Pow(10, 5), 
         (ulong)System.Math.Pow(10, 6),
         (ulong)System.Math.Pow(10, 8), 
         (ulong)System.Math.Pow(10, 9),
         (ulong)System.Math.Pow(10, 11), 
         (ulong)System.Math.Pow(10, 12),
         (ulong)System.Math.Pow(10, 14), 
         (ulong)System.Math.Pow(10, 15)});
        public static readonly AchievementType TypeIII = new AchievementType(new ulong[] { 10, 50, 250, 
            (ulong)System.Math.Pow(10, 3), 
            (ulong)System.Math.Pow(10, 4),(ulong)(5 * System.Math.Pow(10, 4)), 
            (ulong)System.Math.Pow(10, 5), (ulong)(2 * System.Math.Pow(10, 5)) });

        /// <summary>
        /// Values must stay in construction order so that Values[t.Index] returns t, which
        /// Achievement.Type relies on.
        /// </summary>
        public static readonly AchievementType[] Values = new AchievementType[] { TypeI, TypeII, TypeIII };

        public readonly int Index;
        public readonly ulong[] Sequence;

        private AchievementType(ulong[] sequence)
        {
            this.Index = indexCounter;
            this.Sequence = sequence;
            indexCounter++;
        }

        /// <summary>
        /// Compares by Index only; null equals only null.
        /// </summary>
        public static bool operator ==(AchievementType t1, AchievementType t2)
        {
            if (ReferenceEquals(t1, null) || ReferenceEquals(t2, null))
            {
                return ReferenceEquals(t1, t2);
            }
            return t1.Index == t2.Index;
        }

        public static bool operator !=(AchievementType t1, AchievementType t2)
        {
            return !(t1 == t2);
        }

        public override bool Equals(object obj)
        {
            // The GetType check rejects other types; equality then uses Index alone, which matches
            // the == operator and GetHashCode.
            if (obj == null || this.GetType() != obj.GetType())
            {
                return false;
            }
            AchievementType o = obj as AchievementType;
            return o != null && this.Index == o.Index;
        }

        public override int GetHashCode()
        {
            return this.Index;
        }
    }

    [System.Serializable]
    public class Achievement : IAvailable
    {
        public int id;
        public int type;
        public int curIndex;
        public ulong curState;
        public string name;
        public bool openCases;
        public bool available;     
        public int factoryId;

        public Achievement() { }

        public Achievement(int id, int type, string name, bool openCases = false)
        {
            this.id = id;
            this.type = type;
            this.name = name;
            this.openCases = openCases;
            this.curIndex = 0;
            this.curState = 0;
            this.available = true;
            this.factoryId = -1;
        }

        public AchievementType Type {
            get
            {
                // type must be a valid Values index from 0 to 2, or this throws.
                return AchievementType.Values[type];
            }
        }

        public ulong NextEdge
        {
            get
            {
                // curIndex must stay below the sequence length. For TypeI, curIndex 2 gives an
                // edge of 25.
                return Type.Sequence[curIndex];
            }
        }

        public ulong MaxValue
        {
            get
            {
                AchievementType t = AchievementType.Values[type];
                // Last threshold of the sequence, such as 400 for TypeI.
                return t.Sequence[t.Sequence.Length - 1];
            }
        }
        
        public bool IsAvailable()
        {
            // With TypeI, curIndex 2 and curState 30, this is true because 30 >= 25, unless
            // available has been cleared.
            return available && curState >= NextEdge;
        }
    }
}
