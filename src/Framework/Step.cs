/*
 * Models steps whose completion is judged by a condition id and value, through one static function
 * shared by all steps. A step with no condition counts as achieved.
 */
using System;
using System.Collections.Generic;

namespace Framework {
	public class StepCondition
	{
		public int Id {get;set;}
		public int Value{get;set;}
	}

	public class Step : IStep 
	{
		public virtual StepCondition Condition { get; set; }

		public List<string> Resources;
		/// <summary>
		/// Must be assigned before IsAchieved runs on any step that has a condition.
		/// </summary>
		public static Func<StepCondition, bool> ExecuteConditionFunc { get; set; }

		public Step() {
			Resources = new List<string> ();
		}

		public virtual bool IsAchieved() {
			return Condition != null ? ExecuteCondition(Condition) : true;
		}

		protected virtual bool ExecuteCondition(StepCondition p_stepCond) {
			return ExecuteConditionFunc.Invoke (p_stepCond);
		}
	}

	public class Steps {
		public List<Step> StepList;
		public Steps() {
			StepList = new List<Step>();
		}
	}
}
