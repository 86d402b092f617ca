// The framework's utilities. NordetorPtdMenu imports the namespace; nothing in it is used yet.
namespace Norvelix.Utilz {
}
