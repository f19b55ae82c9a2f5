// Stand-in for the maker's EVT.RetailFramework: the business value types that src/ uses.
using System;

namespace EVT.RetailFramework.BusinessTypes
{
    public abstract class BusinessType
    {
        protected abstract bool IsNullValue { get; }

        /// <summary>True for a null reference or a null value (id 0, null text).</summary>
        public static bool IsNull(BusinessType value)
        {
            return ReferenceEquals(value, null) || value.IsNullValue;
        }
    }

    public class BusinessId : BusinessType
    {
        public BusinessId(int value) { Value = value; }

        public int Value { get; private set; }

        protected override bool IsNullValue { get { return Value == 0; } }

        /// <summary>0 is the null id.</summary>
        public static bool NullId(BusinessId id) { return IsNull(id); }

        public static explicit operator int(BusinessId id) { return id.Value; }

        public static bool operator ==(BusinessId a, BusinessId b)
        {
            if (ReferenceEquals(a, null) || ReferenceEquals(b, null))
                return ReferenceEquals(a, b);
            return a.Value == b.Value;
        }

        public static bool operator !=(BusinessId a, BusinessId b) { return !(a == b); }

        public override bool Equals(object obj) { return obj is BusinessId && this == (BusinessId)obj; }

        public override int GetHashCode() { return Value; }
    }

    public class BusinessString : BusinessType
    {
        private readonly string text;

        public BusinessString(string text) { this.text = text; }

        protected override bool IsNullValue { get { return text == null; } }

        public static implicit operator string(BusinessString value)
        {
            return ReferenceEquals(value, null) ? null : value.text;
        }

        public override string ToString() { return text; }
    }

    public class EmailAddress : BusinessString
    {
        public EmailAddress(string text) : base(text) { }
    }

    public class Phone : BusinessString
    {
        public Phone(string text) : base(text) { }
    }

    public class BusinessMoney : BusinessType
    {
        public BusinessMoney(decimal value) { Value = value; }

        public decimal Value { get; private set; }

        protected override bool IsNullValue { get { return false; } }

        public static explicit operator decimal(BusinessMoney money) { return money.Value; }
    }

    /// <summary>The price levels of a product; a new Price has every level at 0.</summary>
    public class Price
    {
        public BusinessMoney Base { get; set; } = new BusinessMoney(0);
        public BusinessMoney Level1 { get; set; } = new BusinessMoney(0);
        public BusinessMoney Level2 { get; set; } = new BusinessMoney(0);
        public BusinessMoney Level3 { get; set; } = new BusinessMoney(0);
        public BusinessMoney MSRP { get; set; } = new BusinessMoney(0);
    }
}
