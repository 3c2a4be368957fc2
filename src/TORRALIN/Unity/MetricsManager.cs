/*
 * Records time and error counts for a study session. Start resolves the Text resources that show
 * each use case's total and each task's time and errors. Update adds frame time according to the
 * current section and watches for marker loss. The static AddTime and AddError let other
 * components report into the same shared counters, which Start must create before any static call.
 * CalculateSUSScore turns ten questionnaire answers into a score from 0 to 100.
 */
using UnityEngine;
using System.Collections.Generic;
using TORRALIN.Data;

namespace TORRALIN.Unity
{
	public class MetricsManager : MonoBehaviour
	{
		private class UseCaseData
		{
			public float TimeValue;
			public Text TimeNode;

			public UseCaseData(Text time)
			{
				TimeValue = 0.0f;
				TimeNode = time;
			}
		}

		private class TaskData
		{
			public float TimeValue;
			public Text TimeNode;
			public Text ErrorsNode;

			public TaskData(Text time, Text errors)
			{
				TimeValue = 0.0f;
				TimeNode = time;
				ErrorsNode = errors;
			}
		}

		/// <summary>
		/// Declaration order matters: Start maps index i to use case i / 3 and letter i % 3, so the
		/// values must stay in groups of three, A, B, C.
		/// </summary>
		public enum TaskId { UC0A = 0, UC0B, UC0C, UC1A, UC1B, UC1C, UC2A, UC2B, UC2C, UC3A, UC3B, UC3C };

		private const string TaskLetters = "ABC";
		private const float MarkerLostErrorTime = 5.0f;

		private static Text CurrentSection;
		private static List<UseCaseData> UseCases;
		private static Dictionary<TaskId, TaskData> Tasks;

		private Text MarkerRequired;
		private Text MarkerDetected;
		private float MarkerLostTime;
		
		private void Start()
		{
			CurrentSection = Manager.GetResource(null, "Section");
			UseCases = new List<UseCaseData>();
			Tasks = new Dictionary<TaskId, TaskData>();

			// The use cases execution times
			for (int uc = 0; uc < 4; uc++) UseCases.Add(new UseCaseData(Manager.GetResource(null, "UseCase" + uc + "Time")));

			// The tasks execution times and number of errors
			System.Array taskIds = System.Enum.GetValues(typeof(TaskId));
			for (int i = 0; i < taskIds.Length; i++)
			{
				// For i = 4 (UC1B), this resolves "UseCase1BTime" and "UseCase1BErrors".
				int uc = i / 3;
				char task = TaskLetters[i % 3];
				Text time = Manager.GetResource(null, "UseCase" + uc + task + "Time");
				Text errors = Manager.GetResource(null, "UseCase" + uc + task + "Errors");
				Tasks.Add((TaskId)taskIds.GetValue(i), new TaskData(time, errors));
			}

			// Marker loss error control
			MarkerLostTime = 0;
			MarkerRequired = Manager.GetResource(null, "MarkerRequired");
			MarkerDetected = Manager.GetResource(null, "MarkerDetected");
		}

		public void Update()
		{
			// General time update
			float time = Time.deltaTime;
			switch (CurrentSection.Value)
			{
				case "EULA":
				case "GeneralInstructions":
				case "UseCase1Instructions":
				case "UseCase2Instructions":
				case "UseCase3Instructions":
				case "ThanksSection":
					// Integer literals pick the int overload, so they add to a use case total
					// rather than a task. Use case 0 receives time in every listed section.
					AddTime(0, time);
					AddTime(TaskId.UC0A, time);
					break;

				case "UseCase1UserMetrics":
				case "UseCase2UserMetrics":
				case "UseCase3UserMetrics":
				case "UseCase0UserMetrics":
					AddTime(0, time);
					AddTime(TaskId.UC0B, time);
					break;

				case "UseCase1Execution":
					AddTime(0, time);
					AddTime(1, time);
					break;

				case "UseCase2Execution":
					AddTime(0, time);
					AddTime(2, time);
					break;

				case "UseCase3Execution":
					AddTime(0, time);
					AddTime(3, time);
					break;
			}

			// Marker loss error control
			if (MarkerRequired.Value == "True")
			{
				// Time spent with the marker required counts for UC0C. An error is added for every
				// full 5 seconds of continuous loss: 12 s without detection gives two errors, and
				// any detection restarts the count.
				AddTime(TaskId.UC0C, time);

				if (MarkerDetected.Value == "True") MarkerLostTime = 0;
				else
				{
					MarkerLostTime += time;
					if (MarkerLostTime > MarkerLostErrorTime)
					{
						AddError(TaskId.UC0C);
						MarkerLostTime = 0;
					}
				}
			}
		}

		public static void AddTime(int uc, float time)
		{
			UseCases[uc].TimeValue += time;
			// The display truncates, so 3.9 s accumulated shows "3".
			UseCases[uc].TimeNode.Update(((int)UseCases[uc].TimeValue).ToString());
		}

		public static void AddTime(TaskId taskId, float time)
		{
			// Tasks of use cases 1 to 3 only gather time while their own execution section is
			// current. UC0 tasks are always counted.
			switch(taskId)
			{
				case TaskId.UC1A:
				case TaskId.UC1B:
				case TaskId.UC1C:
					if (CurrentSection.Value != "UseCase1Execution") return;
					break;

				case TaskId.UC2A:
				case TaskId.UC2B:
				case TaskId.UC2C:
					if (CurrentSection.Value != "UseCase2Execution") return;
					break;

				case TaskId.UC3A:
				case TaskId.UC3B:
				case TaskId.UC3C:
					if (CurrentSection.Value != "UseCase3Execution") return;
					break;
			}
			Tasks[taskId].TimeValue += time;
			Tasks[taskId].TimeNode.Update(((int)Tasks[taskId].TimeValue).ToString());
		}

		public static void AddError(TaskId taskId)
		{
			// The count lives only in the Text node, which is parsed and incremented, so that node
			// must hold an integer.
			Tasks[taskId].ErrorsNode.Update((int.Parse(Tasks[taskId].ErrorsNode.Value) + 1).ToString());
		}

		public static int CalculateSUSScore()
		{
			int total = 0;

			for (int i = 0; i < 10; i++)
			{
				string resourceName = "SystemUsabilityScale.SUSPoint" + (i + 1).ToString("00") + "Value";
				// Each answer from 1 to 5 becomes 0 to 4, and odd indices (items 2, 4 and so on up
				// to 10) are reversed as 4 − value. If every answer is 3, each item gives 2, for a
				// sum of 20.
				int pointValue = int.Parse((string)Manager.GetResource(null, resourceName)) - 1;
				if ((i % 2) > 0) pointValue = 4 - pointValue;
				total += pointValue;
			}
			// The 0 to 40 sum times 2.5 gives 0 to 100, and the cast truncates: 33 × 2.5 = 82.5
			// becomes 82.
			total = (int)(total * 2.5f);
			Manager.GetResource(null, "SystemUsabilityScale.SUSTotalScore").Update(total.ToString());

			return total;
		}
	}
}
