/*
 * Runs scripted UI tests. Action subclasses are the steps: ButtonClick asks the running test to
 * click a named button, and DelayAction only moves on to the next step. TestBot triples
 * Time.timeScale, builds its test list and runs the tests one by one. Each test is given the bot,
 * executes, and reports back when it completes; the next test then starts 0.5 s later. A failure
 * is only logged and does not start the next test.
 */
using System;
using System.Collections.Generic;
using DG.Tweening;
using DalleMex.CatsApplication;
using UnityEngine;
// ReSharper disable once CheckNamespace

namespace DalleMex.Test
{
	public class Action
	{
		/// <summary>
		/// The number of seconds TestBotTest waits before calling Execute on this action.
		/// </summary>
		public float Delay;
			
		public virtual void Execute(TestBotTest testBotTest)
		{}
	}
	
	public class ButtonClick : Action
	{
		public string Parent;
		public string ButtonName;
		
		public override void Execute(TestBotTest testBotTest)
		{
			base.Execute(testBotTest);
			
			testBotTest.ClickButton(this);
		}
	}
	
	public class DelayAction : Action
	{
		public override void Execute(TestBotTest testBotTest)
		{
			base.Execute(testBotTest);
			
			// Has no work of its own: its Delay has already passed when Execute runs, so it just
			// continues the sequence.
			testBotTest.ExecuteNextActon();
		}
	}
	
	public class TestBot 
	{
		private const float TestSpeedCoef = 3f;
		private const float TestDelay = 0.5f;
		
		private List<TestBotTest> _tests;
		private int _testIndex;

		public TestBot()
		{
			// Constructing a TestBot changes the global time scale and immediately starts the
			// first test.
			Time.timeScale = TestSpeedCoef;
			
			AddTests();
			
			StartTests();
		}

		private void AddTests()
		{
			_tests = new List<TestBotTest>();
			// Only the basic tests are queued here. AddInitTests is not called.
			AddBasicTests();
		}

		private void AddInitTests()
		{
			_tests.Add(new TestStartProfileSelect());
		}

		private void AddBasicTests()
		{
			_tests.Add(new TestCity());
		}

		private void StartTests()
		{
			// Starts at -1 because RunNextTest increments the index before using it.
			_testIndex = -1;
			
			RunNextTest();
		}

		private void RunNextTest()
		{
			_testIndex++;

			if (_testIndex >= _tests.Count)
			{
				OnAllTestsFinished();
				return;
			}
			
			TestBotTest test = _tests[_testIndex];
			test.Init(this);
			test.Execute();
		}

		public void OnTestCompleted(TestBotTest testBotTest)
		{
			Log.Warning("Test completed: " + testBotTest);
			DelayedCall.To(RunNextTest, TestDelay);
		}

		public void OnTestFailed(TestBotTest testBotTest, string reason)
		{
			// Nothing is scheduled after a failure, so the run stops at the failed test.
			Log.Error("TestBot Test failed: " + testBotTest + ", reason: " + reason);
		}

		private void OnAllTestsFinished()
		{
			Log.Error("TestBot All Tests Finished :)");
		}
	}
}
