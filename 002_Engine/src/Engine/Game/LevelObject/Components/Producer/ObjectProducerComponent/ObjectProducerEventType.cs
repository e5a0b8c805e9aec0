/*
 * Steps an object producer reports. ProductStarted, StateUpdated and ProductFinished alias the
 * member before each, and Disable has two aliases, so only four distinct values exist.
 */
namespace Belmera.Game.LevelObject.Components.Producer.ObjectProducer
{
    public enum ObjectProducerEventType
    {
        StartProduce,
        ProductStarted = StartProduce,
        UpdateProgress,
        StateUpdated = UpdateProgress,
        Produced,
        ProductFinished = Produced,
        /// <summary>The producer left its producing state.</summary>
        Disable,
        ProducerStateChange = Disable,
        ProductCancelled = Disable
    }
}
