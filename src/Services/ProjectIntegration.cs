/*
 * Immutable record pairing an id with a key; equality compares both values.
 */
namespace DortaLia.Services;

public record ProjectIntegration(string id, string key);
