namespace Belmera.Game.LevelObject.Components.Producer
{
    public enum BaseProducerComponentStateType
    {
        /// <summary>Produces again once what it produced is gone.</summary>
        ContinuousProducing,
        ContinuousProducingWithoutWaitGathering,
        OneTimeProducing
    }
}
