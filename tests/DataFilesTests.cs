using System;
using UnityEngine;
using Xunit;

namespace Tests
{
	public class DataFilesTests
	{
		/// <summary>The boot scene gives each data singleton its file from data/, and each parses it.</summary>
		[Fact]
		public void EachDataSingletonParsesItsFile()
		{
			using (Play p = new Play())
			{
				p.Run("wait 0.5");
				p.NoExceptions();
				Assert.NotNull(MonoBehaviourSingletonPersistent<PocketData>.Instance);
				for (int i = 0; i < (int)EShipHull.Max; i++)
					Assert.NotNull(ShipHullData.GetDefaultHull((EShipHull)i));
				Assert.Equal("Loading", TextData.GetText("TID_LOADING"));
				Assert.NotEqual("TID_HINT_01", TextData.GetText("TID_HINT_01"));
			}
		}
	}
}
