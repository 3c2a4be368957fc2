/*
 * A day, month and year held as three Index children, with setters that copy values in and a
 * bracketed text form; parsing text is handed to the CSV serializer.
 */
using System;

namespace TORRALIN.Data
{
    public sealed class Date : Node
    {
        private Index m_Day;
        private Index m_Month;
        private Index m_Year;

        public Index Day
        {
            get { return this.m_Day; }
            private set { this.m_Day = value; }
        }
        public Index Month
        {
            get { return this.m_Month; }
            private set { this.m_Month = value; }
        }
        public Index Year
        {
            get { return this.m_Year; }
            private set { this.m_Year = value; }
        }


        public Date(string name, Node parent = null)
            : base(name, parent)
        {
            this.Day = new Index("day", this);
            this.Month = new Index("month", this);
            this.Year = new Index("year", this);
        }

        /// <summary>
        /// The chained constructor first makes its own Index children, then the passed Index
        /// objects replace them, so this date holds those instances themselves.
        /// </summary>
        public Date(string name, Node parent, Index day, Index month, Index year) : this(name, parent)
        {
            this.Day = day;
            this.Month = month;
            this.Year = year;
        }

        /// <summary>
        /// Unlike the five-argument constructor, each Update overload keeps the existing Index
        /// children and assigns only their Value.
        /// </summary>
        public void Update(Date date)
        {
            this.Day.Value = date.Day;
            this.Month.Value = date.Month;
            this.Year.Value = date.Year;
        }

        public void Update(Index day, Index month, Index year)
        {
            this.Day.Value = day;
            this.Month.Value = month;
            this.Year.Value = year;
        }

        public void Update(int day, int month, int year)
        {
            this.Day.Value = day;
            this.Month.Value = month;
            this.Year.Value = year;
        }


        public override void FromString(string value)
        {
            Serialization.CSV.Deserialize(this, value);
        }

        public override string ToString()
        {
            // Written as [day, month, year], for example [1, 2, 3] for day 1, month 2, year 3.
            return string.Format("[{0}, {1}, {2}]", this.Day, this.Month, this.Year);
        }
    }
}
