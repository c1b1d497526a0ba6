// Stand-in for the control system's S+ runtime: its string type and the S+ functions the module calls.
// Positions are 1-based, as in S+, and 0 means not found.
namespace Crestron.Logos.SplusLibrary
{
    using System;
    using System.Threading;
    using Crestron.Logos.SplusObjects;
    using Crestron.SimplSharp;

    public class CrestronString
    {
        private readonly int maxLength;
        private string text = "";

        public CrestronString( CrestronStringEncoding encoding, int maxLength, SplusObject owner )
        {
            this.maxLength = maxLength;
        }

        /// <summary>
        /// Replaces the text, cut to the declared maximum length.
        /// </summary>
        public void UpdateValue( string value )
        {
            text = value.Length > maxLength ? value.Substring( 0, maxLength ) : value;
        }

        public override string ToString()
        {
            return text;
        }
    }

    public static class Functions
    {
        public static string ItoA( int value )
        {
            return value.ToString();
        }

        /// <summary>
        /// Waits the given number of hundredths of a second.
        /// </summary>
        public static void Delay( int hundredths )
        {
            Thread.Sleep( hundredths * 10 );
        }

        public static int Length( CrestronString source )
        {
            return source.ToString().Length;
        }

        public static int Find( string match, CrestronString source )
        {
            return source.ToString().IndexOf( match, StringComparison.Ordinal ) + 1;
        }

        /// <summary>
        /// Searches from start for match, cuts everything from the beginning up to and including it
        /// out of source and returns it; returns "" and leaves source alone when there is no match.
        /// </summary>
        public static string Remove( string match, CrestronString source, int start )
        {
            string text = source.ToString();
            int end = text.IndexOf( match, start - 1, StringComparison.Ordinal );
            if ( end < 0 )
            {
                return "";
            }
            end += match.Length;
            source.UpdateValue( text.Substring( end ) );
            return text.Substring( 0, end );
        }

        public static void ClearBuffer( CrestronString source )
        {
            source.UpdateValue( "" );
        }

        public static bool TestForTrue( int value )
        {
            return value != 0;
        }
    }
}
