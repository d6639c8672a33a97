/*
 * Describes a member profile as a JSON object built from a fluent builder. The private constructor
 * always writes sex as its integer value. It writes generation and birth time only when they are
 * set. It always writes the three string fields, which are empty when never set.
 */
using Nex8Tracking.Internal.Serialize;

namespace Nex8Tracking {
    public sealed class Member : JsonObject
    {
        /// <summary>
        /// These integer values are what gets written; for example, Female becomes 2.
        /// </summary>
        public enum Sex { Male = 1, Female = 2 }

        public enum Generation
        {
            Tenth = 10, Twenties = 20, Thirties = 30, Forties = 40,
            Fifties = 50, Sixties = 60, SeventiesOver = 70
        }

        private Member(Member.Builder builder)
        {
            // Sex has no unset check, so a builder without SetSex writes sx as 0.
            Put("sx", (int)builder.Sex);
            // Generation 0 is the field's default and means unset;
            // SetGeneration(Generation.Thirties) writes gn as 30.
            if (builder.Generation != (Member.Generation)0)
            {
                Put("gn", (int)builder.Generation);
            }
            // int.MinValue marks an unset birth time, and in that case the key is omitted.
            if (builder.BirthTime != int.MinValue)
            {
                Put("bt", builder.BirthTime);
            }
            Put("oc", builder.Occupation);
            Put("pf", builder.Residence);
            Put("ac", builder.AccountId);
        }

        public class Builder
        {
            /// <summary>
            /// Enum fields start at 0, which matches no named value in either enum.
            /// </summary>
            Member.Sex sex;
            Member.Generation generation;
            int birthTime = int.MinValue;
            string occupation = string.Empty;
            string residence = string.Empty;
            string accountId = string.Empty;

            public Member.Builder SetSex(Member.Sex sex){
                this.sex = sex;
                return this;
            }

            public Member.Builder SetGeneration(Member.Generation generation){
                this.generation = generation;
                return this;
            }

            public Member.Builder SetBirthTime(int birthTime){
                this.birthTime = birthTime;
                return this;
            }

            public Member.Builder SetOccupation(string occupation){
                this.occupation = occupation;
                return this;
            }

            public Member.Builder SetResidence(string residence){
                this.residence = residence;
                return this;
            }

            public Member.Builder SetAccountId(string accountId){
                this.accountId = accountId;
                return this;
            }

            /// <summary>
            /// Each call creates a new Member from the builder's current values.
            /// </summary>
            public Member Build()
            {
                return new Member(this);
            }

            internal Member.Sex Sex {
                get { return sex; }
            }
            internal Member.Generation Generation {
                get { return generation; }
            }
            internal int BirthTime {
                get { return birthTime; }
            }
            internal string Occupation {
                get { return occupation; }
            }
            internal string Residence {
                get { return residence; }
            }
            internal string AccountId {
                get { return accountId; }
            }
        }
    }
}
