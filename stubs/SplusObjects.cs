// Stand-in for the control system's S+ runtime: the module base class and its signals, holding only
// what the module calls and what a host needs to drive it. Handlers run at once on the caller's thread.
namespace Crestron.Logos.SplusObjects
{
    using System;
    using System.Collections.Generic;
    using Crestron.Logos.SplusLibrary;
    using Crestron.SimplSharp;

    public abstract class SplusObject
    {
        private readonly string instanceName;
        private SplusExecutionContext context = new SplusExecutionContext();

        /// <summary>
        /// The module's signals by join number, through which the host reaches each one.
        /// </summary>
        public readonly Dictionary<uint, DigitalInput> m_DigitalInputList = new Dictionary<uint, DigitalInput>();
        public readonly Dictionary<uint, AnalogInput> m_AnalogInputList = new Dictionary<uint, AnalogInput>();
        public readonly Dictionary<uint, StringInput> m_StringInputList = new Dictionary<uint, StringInput>();
        public readonly Dictionary<uint, StringOutput> m_StringOutputList = new Dictionary<uint, StringOutput>();
        public readonly Dictionary<uint, UShortParameter> m_ParameterList = new Dictionary<uint, UShortParameter>();

        protected SplusStructureBase NVRAM;

        protected SplusObject( string InstanceName, string ReferenceID, CrestronStringEncoding nEncodingType )
        {
            instanceName = InstanceName;
        }

        public abstract object FunctionMain( object __obj__ );
        public abstract void LogosSplusInitialize();
        public abstract void LogosSimplSharpInitialize();

        /// <summary>
        /// Writes the formatted text to standard output.
        /// </summary>
        protected void Print( string format, params object[] args )
        {
            Console.Write( string.Format( format, args ) );
        }

        protected SplusExecutionContext SplusThreadStartCode( SignalEventArgs args )
        {
            return context = new SplusExecutionContext();
        }

        protected SplusExecutionContext SplusFunctionMainStartCode()
        {
            return context = new SplusExecutionContext();
        }

        /// <summary>
        /// Reports a failing handler on standard error, so the host goes on.
        /// </summary>
        protected void ObjectCatchHandler( Exception e )
        {
            Console.Error.WriteLine( instanceName + " line " + context.SourceCodeLine + ": " + e.Message );
        }

        protected void ObjectFinallyHandler()
        {
        }

        protected void ObjectFinallyHandler( SignalEventArgs args )
        {
        }

        /// <summary>
        /// The host calls FunctionMain only after both initialize calls, so there is nothing to wait for.
        /// </summary>
        protected void WaitForInitializationComplete()
        {
        }
    }

    public class SplusExecutionContext
    {
        public int SourceCodeLine { get; set; }
    }

    public class SignalEventArgs : EventArgs
    {
    }

    public class InputChangeHandlerWrapper
    {
        private readonly Func<object, object> handler;

        public InputChangeHandlerWrapper( Func<object, object> handler, bool option )
        {
            this.handler = handler;
        }

        internal static void RunAll( List<InputChangeHandlerWrapper> handlers )
        {
            foreach ( InputChangeHandlerWrapper wrapper in handlers )
            {
                wrapper.handler( new SignalEventArgs() );
            }
        }
    }

    public class DigitalInput
    {
        public readonly List<InputChangeHandlerWrapper> OnDigitalPush = new List<InputChangeHandlerWrapper>();

        public DigitalInput( uint join, SplusObject owner )
        {
        }

        /// <summary>
        /// The host pushes the input, running its push handlers.
        /// </summary>
        public void Push()
        {
            InputChangeHandlerWrapper.RunAll( OnDigitalPush );
        }
    }

    public class AnalogInput
    {
        private ushort current;

        public readonly List<InputChangeHandlerWrapper> OnAnalogChange = new List<InputChangeHandlerWrapper>();

        public AnalogInput( uint join, SplusObject owner )
        {
        }

        /// <summary>
        /// Set by the host; the change handlers run only when the value differs from the last one.
        /// </summary>
        public ushort UshortValue
        {
            get { return current; }
            set
            {
                if ( current != value )
                {
                    current = value;
                    InputChangeHandlerWrapper.RunAll( OnAnalogChange );
                }
            }
        }
    }

    /// <summary>
    /// Serial input holding at most its declared length of text.
    /// </summary>
    public class StringInput : CrestronString
    {
        public readonly List<InputChangeHandlerWrapper> OnSerialChange = new List<InputChangeHandlerWrapper>();

        public StringInput( uint join, int maxLength, SplusObject owner ) : base( CrestronStringEncoding.eEncodingASCII, maxLength, owner )
        {
        }

        /// <summary>
        /// The host sets the text, then the change handlers run.
        /// </summary>
        public virtual void Receive( string text )
        {
            UpdateValue( text );
            InputChangeHandlerWrapper.RunAll( OnSerialChange );
        }
    }

    /// <summary>
    /// Serial input that appends what it receives to the text it still holds.
    /// </summary>
    public class BufferInput : StringInput
    {
        public BufferInput( uint join, int maxLength, SplusObject owner ) : base( join, maxLength, owner )
        {
        }

        public override void Receive( string text )
        {
            base.Receive( ToString() + text );
        }
    }

    public class StringOutput
    {
        /// <summary>
        /// Set by the host to take each text the module sends.
        /// </summary>
        public Action<string> Listener;

        public StringOutput( uint join, SplusObject owner )
        {
        }

        public void UpdateValue( string text )
        {
            Listener?.Invoke( text );
        }
    }

    public class UShortParameter
    {
        public UShortParameter( uint join, SplusObject owner )
        {
        }

        /// <summary>
        /// Set by the host before FunctionMain.
        /// </summary>
        public ushort Value { get; set; }
    }

    public class SplusStructureBase
    {
        public SplusStructureBase( SplusObject caller )
        {
        }

        /// <summary>
        /// This stand-in keeps nothing across restarts, so there is no attribute list to fill.
        /// </summary>
        public void PopulateCustomAttributeList( bool flag )
        {
        }
    }

    [AttributeUsage( AttributeTargets.Class )]
    public class SplusStructAttribute : Attribute
    {
        public SplusStructAttribute( int size, bool flag1, bool flag2 )
        {
        }
    }
}
