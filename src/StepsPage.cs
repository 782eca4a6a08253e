/*
 * Subclasses fill steps; CallNextSteps runs the next one, and Dequeue throws on an empty queue, so
 * check HasStep first.
 */
using System.Collections.Generic;

public class StepsPage{
	
	protected Queue<SystemDelegate.VoidDelegate> steps = new Queue<SystemDelegate.VoidDelegate>();
	
	
	public void CallNextSteps(){
		SystemDelegate.VoidDelegate fun = steps.Dequeue();
		if(fun!=null){
			fun();	
		}
	}
	
	public bool HasStep(){
		return steps.Count >0 ;
	}
}
