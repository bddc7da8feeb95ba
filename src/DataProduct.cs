/*
 * Holds one product record as plain mutable state: each public property reads and writes its own
 * private field with no validation, conversion or side effect, so any value, including null,
 * negative or empty, is stored as given. No property depends on another, so they can be set in any
 * order.
 */
namespace DatabaseCore
{
    using System;
    using System.Data.Entity;

    public class DataProduct
    {
        private int id;
        public int Id
        {
            get { return this.id; }
            set
            {
                this.id = value;
            }
        }

        private string prodNo7;
        public string Prod_no_7
        {
            get { return this.prodNo7; }
            set
            {
                this.prodNo7 = value;
            }
        }
        
        private string prodNo18;
        public string Prod_no_18
        {
            get { return this.prodNo18; }
            set
            {
                this.prodNo18 = value;
            }
        }

        /// <summary>
        /// Unit_price and Unit_weight are nullable, so a missing amount stays distinct from zero
        /// and readers must check HasValue before using it.
        /// </summary>
        private Nullable<decimal> unitPrice;
        public Nullable<decimal> Unit_price
        {
            get { return this.unitPrice; }
            set
            {
                this.unitPrice = value;
            }
        }

        private Nullable<decimal> unitWeight;
        public Nullable<decimal> Unit_weight
        {
            get { return this.unitWeight; }
            set
            {
                this.unitWeight = value;
            }
        }

        private Nullable<int> qtyBox;
        public Nullable<int> Qty_Box
        {
            get { return this.qtyBox; }
            set
            {
                this.qtyBox = value;
            }
        }

        private string boxSize;
        public string Box_Size
        {
            get { return this.boxSize; }
            set
            {
                this.boxSize = value;
            }
        }

        private string dia;
        public string Dia
        {
            get { return this.dia; }
            set
            {
                this.dia = value;
            }
        }

        /// <summary>
        /// Class is backed by productClass, so a search for one name will not find the other.
        /// </summary>
        private string productClass;
        public string Class
        {
            get { return this.productClass; }
            set
            {
                this.productClass = value;
            }
        }

        /// <summary>
        /// Discount has no range check in its setter, so any int or null is stored as is.
        /// </summary>
        private Nullable<int> discount;
        public Nullable<int> Discount
        {
            get { return this.discount; }
            set
            {
                this.discount = value;
            }
        }

        private string prodCategory4;
        /// <summary>
        /// mprodcate4 is backed by prodCategory4, another case where field and property names
        /// differ.
        /// </summary>
        public string mprodcate4
        {
            get { return this.prodCategory4; }
            set
            {
                this.prodCategory4 = value;
            }
        }

        /// <summary>
        /// Leaves every field at its default: Id is 0 and every string and nullable field is null
        /// until set.
        /// </summary>
        public DataProduct()
        {
        }
    }
}
