/*
 * Holds a bool array as a state variable, notifies StateManager subscribers whenever Value is
 * assigned, and saves the array as space-separated bool strings.
 */
using UnityEngine;
using System.Text;

public class StateBoolArray : StateVariable
{
    protected bool[] m_value = new bool[0];

    /// <summary>
    /// Only assigning a whole array notifies; writing an element of the returned array changes
    /// state without notice.
    /// </summary>
    public bool[] Value
    {
        get
        {
            return m_value;
        }

        set
        {
            m_value = value;
            StateManager.NotifySubscribers(this);
        }
    }

    /// <summary>
    /// Example: {true, false} serializes to "True False", since bool.ToString capitalises; an empty
    /// array gives an empty string.
    /// </summary>
    public override string Serialize()
    {
        StringBuilder builder= new StringBuilder();

        for ( int i = 0; i < m_value.Length - 1; ++i)
        {
            builder.Append( m_value[ i ] );
            builder.Append( ' ' );
        }

        if( m_value.Length > 0 )
            builder.Append( m_value[ m_value.Length - 1 ] );

        return builder.ToString();
    }

    public override void Deserialize(string s)
    {
        if( s == string.Empty )
        {
            Value = new bool[ 0 ];
        }
        else
        {
            // bool.Parse throws a FormatException on any other token, including the empty token
            // that a doubled space produces.
            string[] strings = s.Split( ' ' );
            bool[] bits = new bool[ strings.Length ];

            for ( int i = 0; i < strings.Length; ++i )
            {
                bits[ i ] = bool.Parse( strings[ i ] );
            }

            Value = bits;
        }
    }

    public override void Reset()
    {
        Value = new bool[0];
    }
}
