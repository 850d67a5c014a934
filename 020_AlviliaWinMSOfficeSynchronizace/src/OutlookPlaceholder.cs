/*
 * Declares an empty class with no members or behaviour.
 */
namespace Alvilia.Win.MSOfficeSynchronizace {
public class OutlookPlaceholder { }}
