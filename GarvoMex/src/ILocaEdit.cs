/*
 * Declares a read-only indexer that returns a localized string for a key.
 */
namespace GarvoMex
{
	public interface ILocaEdit
	{
        string this[string key] { get; }

    }
}
