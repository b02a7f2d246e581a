/*
 * Marks a chunk of an HTTP file fetch as header, body, both or end.
 */
namespace TSLHost
{
	public enum HttpGetFileChunkType
	{
		HeaderChunk,
		BodyChunk,
		HeaderAndBody,
		EndChunk
	}
}
