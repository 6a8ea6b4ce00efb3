namespace Obnotia.Core {

    /// <summary>
    /// Interface for listening events broadcasted
    /// <para>
    /// Example of implementations:
    /// </para>
    /// <code>
    /// using Obnotia.Core;
    /// public class MyScript:SIEventObserver
    /// {
    ///     void SIEventObserver.OnEvent (int idEvent, params object[] eventParams)
    ///     {
    ///         switch(idEvent){
    ///             case SContextEvents.CUSTOM_EVENT:
    ///             ////Handle code
    ///             ....
    ///             break;
    ///         }
    ///     }
    ///     
    ///     void SIEventObserver.OnEventProgress(int idEvent, float time, float totalTime)
    ///     {
    ///     
    ///     }
    /// }
    /// </code>
    /// </summary>
	public interface SIEventObserver{
        /// <summary>
        /// Callback invoked when a custom event is dispatched
        /// </summary>
        /// <param name="idEvent"> ID of the event dispatched</param>
        /// <param name="eventParams">Event parameters associated</param>
        void OnEvent (int idEvent, params object[] eventParams);

        /// <summary>
        /// Callback invoked when a custom progress events is dispatched
        /// </summary>
        /// <param name="idEvent">Id of the event dispatched</param>
        /// <param name="time">Time elapsed</param>
        /// <param name="totalTime">Total time</param>
        void OnEventProgress(int idEvent, float time, float totalTime);
	}
}
