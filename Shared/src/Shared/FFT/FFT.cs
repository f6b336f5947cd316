/*
 * An empty class with only a parameterless constructor and no state.
 */
namespace Shared.FFT
{
    class FFT
    {
        public FFT()
        {
        }

    }
}
