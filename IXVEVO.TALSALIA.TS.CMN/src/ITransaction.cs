/*
 * Remote contract with one call that delivers a message tagged with its sender's Guid.
 */
using System;

namespace IXVEVO.TALSALIA.TS.CMN
{
public interface ITransaction 
	{
		bool Send(Guid sender, string message);
	}
}
