/*
 * Writes items to standard output in rows of a fixed field count and keeps a running character
 * tally. setting must be called first: it fixes 20 fields per row and sizes each field as a
 * two-character item plus the separator.
 */
using System;

namespace Telvalin.Tabulate
{
    public abstract class Feedable
    {
        protected String error;
        protected String separator;
        protected int size;

        protected int ITEM_SIZE, SEPARATOR_SIZE, FIELD_SIZE, NEW_LINE_SIZE;
        protected int itemCount, FIELD_COUNT;


        public void setting(String s)
        {
            FIELD_COUNT = 20;
            ITEM_SIZE = 2; 
                    
            itemCount = 0; 
            NEW_LINE_SIZE = System.Environment.NewLine.Length;

            separator = s;  
            SEPARATOR_SIZE = separator.Length; 
            size = 0;  

            FIELD_SIZE = ITEM_SIZE + SEPARATOR_SIZE; 
        }

        public String inquiry()
        {
            return error;
        }

        public abstract bool ending(bool csv);
        public abstract int writing(String item);
    }

    class StandardOutputNewLine : Feedable
    {
        public override bool ending(bool csv)
        {

            // A partial CSV row is padded with separators up to 20 fields, so 5 items get 15 more.
            // size and itemCount are left unchanged.
            if(csv && itemCount > 0)
            {

                do
                {
                    System.Console.Write(separator);
                    itemCount++;
                    

                } while (itemCount < FIELD_COUNT);
               System.Console.WriteLine("");

            } else {

               System.Console.WriteLine("");

            }

            return true;
        }

        public override int writing(String item)
        {      
            System.Console.Write(item);
            System.Console.Write(separator);
            // Each field counts as two characters whatever the real item length. With "," a full
            // row adds 60 plus the newline length.
            size = size + FIELD_SIZE ;
            itemCount++;

            if (itemCount >= FIELD_COUNT)
            {
                System.Console.WriteLine("");
                size = size + NEW_LINE_SIZE;
                itemCount = 0;
            }

            return size;

        }

    }

}
