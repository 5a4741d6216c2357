/*
 * A read-only score element calculated from its rating children. It shares
 * ScoreElementChildrenValue with the rating pickers and recalculates only when a child listed in
 * Element.Children raises ScoreElementChildValueChanged. Each child value is parsed as a double
 * and multiplied by its weight, and blank or unregistered children are skipped. The formula
 * chooses sum, min, max, average or a percentage of the weighted maximum, and the string result is
 * also the form answer.
 */
using BraraNor.Delegates;
using BraraNor.Events;
using BraraNor.Model.Collect.Elements;
using BraraNor.Model.Collect.Responses;
using System;
using System.Collections.Generic;
using System.Linq;

namespace BraraNor.ViewModel.CollectElements
{
	public class ScoreElementViewModel : BaseViewModel, IElementViewModel
	{
		private readonly ScoreElement Element;
		private string score;
		private string label;
		private readonly ScoredFormula formula;
		private readonly ScoreElementChildrenValue scoreElementChildrenValue;

		public ScoreElementViewModel(ScoreElement element, ScoreResponse response, INavigationDelegate navigationDelegate, ScoreElementChildrenValue scoreElementChildrenValue)
		{
			Element = element;
			NavigationDelegate = navigationDelegate;
			label = element.Label;
			score = response?.Value;
			formula = element.Formula;
			Id = element.ElementId;
			this.scoreElementChildrenValue = scoreElementChildrenValue;
			DispatcherService.Instance.ScoreElementChildValueChangedEvent += OnValuePickerValueChanged;
		}

		public string Score
		{
			get
			{
				return score;
			}
			set
			{
				score = value;
				NotifyPropertyChanged("Score");
			}
		}

		public string Label
		{
			get
			{
				return label;
			}
			set
			{
				label = value;
				NotifyPropertyChanged("Label");
			}
		}

		public string Id { get; private set; }

		public string InputControl
		{
			get
			{
				return "score";
			}
		}

		public bool IsRequired
		{
			get
			{
				return Element.IsRequired();
			}
		}

		private void OnValuePickerValueChanged(object sender, ScoreElementChildValueChangedEventArgs e)
		{
			if (Element.Children.Contains(e.ElementId))
			{
				CalculateScore();
			}
		}

		public object GetFormResponse()
		{
			return score;
		}

		public void CalculateScore()
		{
			switch (formula)
			{
				case ScoredFormula.SUM:
					Score = CalculateSum();
					break;
				case ScoredFormula.MIN:
					Score = CalculateMin();
					break;
				case ScoredFormula.MAX:
					Score = CalculateMax();
					break;
				case ScoredFormula.PERCENTAGE:
					Score = CalculatePercentage();
					break;
				case ScoredFormula.AVG:
					Score = CalculateAvg();
					break;
				default:
					break;
			}
			// Also notifies when an unknown formula leaves Score unchanged.
			NotifyPropertyChanged("Score");
		}

		private string CalculateSum()
		{
			double sum = 0;
			GetChildrenValues().ForEach(x => sum += x);
			return Convert.ToString(sum);
		}

		private string CalculateAvg()
		{
			double sum = 0;
			int divisor = 0;
			var values = GetChildrenValues();
			values.ForEach(x => sum += x);
			// With ExcludeNull, the average divides by the answered children, otherwise by all
			// children, so blank ones count as zero; values 4 and 2 over three children give 3.00
			// or 2.00.
			divisor = Element.ExcludeNull ? values.Count : Element.Children.Count;
			return divisor > 0 ? string.Format("{0:F2}", (sum / divisor)) : "0";
		}

		private string CalculateMax()
		{
			var values = GetChildrenValues();
			// An empty list gives "0", not an error from Max.
			return values.Count > 0 ? Convert.ToString(values.Max()) : "0";
		}

		private string CalculateMin()
		{
			var values = GetChildrenValues();
			return values.Count > 0 ? Convert.ToString(values.Min()) : "0";
		}

		private string CalculatePercentage()
		{
			double obtained = 0;
			double percentage = 0;
			GetChildrenValues().ForEach(x => obtained += x);
			// Values 4 and 3 at weight 1, with Max 5 each, give 7/10*100 = "70.00"; when the total
			// is 0 the quotient is discarded and "0" is returned.
			percentage = (obtained / CalculateTotal()) * 100;
			return CalculateTotal() > 0 ? string.Format("{0:F2}", percentage) : "0";
		}

		private List<double> GetChildrenValues()
		{
			List<double> values = new List<double>();
			foreach (var i in Element.Children)
			{
				if (scoreElementChildrenValue.ChildrenData.ContainsKey(i))
				{
					if (!string.IsNullOrWhiteSpace(scoreElementChildrenValue.ChildrenData[i].Value?.Trim()))
					{
						values.Add(Convert.ToDouble(scoreElementChildrenValue.ChildrenData[i].Value) * scoreElementChildrenValue.ChildrenData[i].Weight);
					}
				}
			}
			return values;
		}

		private double CalculateTotal()
		{
			double total = 0;
			foreach (var i in Element.Children)
			{
				if (scoreElementChildrenValue.ChildrenData.ContainsKey(i))
				{
					// With ExcludeNull, only answered children add their weighted maximum, so the
					// percentage is taken over answered items alone.
					if (Element.ExcludeNull)
					{
						if (!string.IsNullOrWhiteSpace(scoreElementChildrenValue.ChildrenData[i].Value?.Trim()))
						{
							total += scoreElementChildrenValue.ChildrenData[i].MaxValue * scoreElementChildrenValue.ChildrenData[i].Weight;
						}
					}
					else
					{
						total += scoreElementChildrenValue.ChildrenData[i].MaxValue * scoreElementChildrenValue.ChildrenData[i].Weight;

					}
				}
			}
			return total;
		}
	}
}
