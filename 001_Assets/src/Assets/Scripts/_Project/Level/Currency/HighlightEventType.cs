/*
 * Two event subtypes, Activ and Deactiv, with default values 0 and 1.
 */
namespace Level
{
    public enum HighlightEventType
    {   
        Activ,
        Deactiv
    }
}
