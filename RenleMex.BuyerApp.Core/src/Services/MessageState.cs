/*
 * Three display states: loading, error or content.
 */
namespace RenleMex.BuyerApp.Core.Services;

public enum MessageState
{
	Loading,
	Error,
	Content
}
