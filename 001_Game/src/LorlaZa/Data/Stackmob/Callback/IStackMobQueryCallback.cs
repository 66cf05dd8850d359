/*
 * Callback for a query that receives either a list of typed model results or a StackMobException.
 */
using System.Collections.Generic;

using LorlaZa.Data.Stackmob.Model;
using LorlaZa.Data.Stackmob.Exception;

namespace LorlaZa.Data.Stackmob.Callback
{
    public interface IStackMobQueryCallback<T> where T : StackMobModel
	{
		void Success(List<T> result);
		void Failure(StackMobException e);
	}
}
